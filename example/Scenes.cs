using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds the Intro and Level scenes in code, as Unity would load them, wiring the scripts' fields
/// with Engine.Set. Sprites, materials and clips are blank placeholders.
/// </summary>
public static class Scenes
{
    public const int PlayerLayer = 6, MinionLayer = 7, EnemyLayer = 8, ObstacleLayer = 9, DetectionLayer = 10, RepelLayer = 12;

    static Transform player;
    static SCP_AI_Manager aiManager;
    static SCO_AI_Stats unitStats;
    static Material defaultMaterial, flashMaterial;
    static SCP_AudioManager audioManager;
    static SCP_ScreenShake shake;
    static SCP_SkillManager skillManager;
    static SCP_UIFollowMouse tooltip;

    public static void Register()
    {
        Engine.scenes["Intro"] = Intro;
        Engine.scenes["Level"] = Level;
    }

    static void Intro()
    {
        SCP_TransitionManager manager = Make("TransitionManager").AddComponent<SCP_TransitionManager>();
        SCP_Transition[] screens = new SCP_Transition[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject screen = Make("Screen" + (i + 1));
            screen.AddComponent<CanvasGroup>().alpha = 0f;
            screens[i] = Add<SCP_Transition>(screen, "myManager", manager);
        }
        Set(manager, "myTransitions", screens, "nextLevelName", "Level", "canSkip", true);
    }

    static void Level()
    {
        defaultMaterial = new Material("default");
        flashMaterial = new Material("flash");
        unitStats = ScriptableObject.CreateInstance<SCO_AI_Stats>();
        GameObject prefabs = Make("Prefabs");
        prefabs.SetActive(false);

        // Player, camera and the managers every script reaches.
        GameObject playerObj = Make("Player", null, 0, 0, PlayerLayer);
        player = playerObj.transform;
        playerObj.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        SCP_PlayerController playerController = playerObj.AddComponent<SCP_PlayerController>();

        GameObject cameraRig = Make("CameraRig");
        Camera camera = Make("Main Camera", cameraRig.transform).AddComponent<Camera>();
        SCP_CameraClamp cameraClamp = Add<SCP_CameraClamp>(cameraRig, "target", player);
        shake = Add<SCP_ScreenShake>(cameraRig, "myCamera", camera.transform);

        audioManager = Make("AudioManager").AddComponent<SCP_AudioManager>();
        GameObject dialogueBox = Make("TextBox", Make("Dialogue").transform);
        SCP_Dialogue dialogue = Add<SCP_Dialogue>(dialogueBox.transform.parent.gameObject, "textBox", dialogueBox, "text", dialogueBox.AddComponent<TextMeshProUGUI>());
        dialogueBox.SetActive(false);
        SCP_SceneChecker sceneChecker = Make("SceneChecker").AddComponent<SCP_SceneChecker>();
        GameObject roomFade = Make("RoomFade");
        roomFade.AddComponent<CanvasGroup>().alpha = 0f;
        SCP_ScreenTransition screenFade = Add<SCP_ScreenTransition>(roomFade, "myCanvas", roomFade.GetComponent<CanvasGroup>());
        GameObject screenFlash = Make("ScreenFlash");
        screenFlash.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        SCP_ScreenFlash flash = Add<SCP_ScreenFlash>(screenFlash, "myImage", screenFlash.GetComponent<Image>());
        GameObject killSlider = Make("KillSlider", Make("KillCounter").transform);
        killSlider.AddComponent<Slider>().maxValue = 10;
        SCP_AI_Counter killCounter = Add<SCP_AI_Counter>(killSlider.transform.parent.gameObject, "mySlider", killSlider.GetComponent<Slider>());
        killSlider.SetActive(false);

        GameObject gameControllerObj = Make("GameController");
        List<SCP_Damager_Base> hooks = new List<SCP_Damager_Base>();
        for (int i = 0; i < 2; i++)
        {
            hooks.Add(Add<SCP_Damager_Base>(Make("Hook", gameControllerObj.transform), "damagerAlliance", AI_Faction.faction_Enemy));
        }
        SCP_GameController gameController = Add<SCP_GameController>(gameControllerObj, "player", playerController, "lives", 3, "gameOverSceneName", "Intro", "fishHookPool", hooks);

        // Pools of units, corpses, damage counters, particles and loot.
        aiManager = Make("AI_Manager").AddComponent<SCP_AI_Manager>();
        SCP_DamageCounterPool damageCounters = Add<SCP_DamageCounterPool>(Make("DamageCounters"), "myCounter", Make("DamageCounter", prefabs.transform).AddComponent<SCP_DamageCounter>());
        GameObject corpse = Make("Corpse", prefabs.transform);
        corpse.AddComponent<BoxCollider2D>().isTrigger = true;
        SCP_CorpseManager corpseManager = Make("CorpseManager").AddComponent<SCP_CorpseManager>();
        Set(corpseManager, "myPrefab", Add<SCP_Corpse>(corpse, "myManager", corpseManager, "typeSprites", Sprites("corpse", 5)));
        string[] poolNames = { "minionSpearPool", "minionBlowDartPool", "minionHealerPool", "minionFishHookPool", "enemySpearPool", "enemyBlowDartPool", "enemyHealerPool", "enemyFishHookPool" };
        AI_Types[] types = { AI_Types.type_Spear, AI_Types.type_Blowdart, AI_Types.type_Healer, AI_Types.type_FishHook };
        for (int i = 0; i < 8; i++)
        {
            AI_Faction faction = i < 4 ? AI_Faction.faction_Friendly : AI_Faction.faction_Enemy;
            string name = (i < 4 ? "Minion" : "Enemy") + types[i % 4].ToString().Substring(5);
            Set(aiManager, poolNames[i], Add<SCP_AI_Pool>(Make(poolNames[i], aiManager.transform), "myPrefab", Unit(name, types[i % 4], faction, prefabs.transform)));
        }
        SCP_ParticleEffects_Pool spawnEffects = Pool("SpawnEffects", prefabs);
        Set(aiManager, "corpseManager", corpseManager, "damageCounterPool", damageCounters, "deathParticlesPool", Pool("DeathParticles", prefabs),
            "collectiblesPool", Add<SCP_CollectiblesPool>(Make("Collectibles"), "myCollectible", Make("Loot", prefabs.transform).transform));

        // The player's own wiring.
        GameObject healthFlash = Make("HealthFlash");
        healthFlash.AddComponent<Image>().color = new Color(1, 0, 0, 0);
        GameObject healthIndicator = Make("HealthIndicator");
        healthIndicator.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        Set(playerController, "gameController", gameController, "audioManager", audioManager, "myAudio", new AudioClip("footstep", 0.3f),
            "player_SCO", ScriptableObject.CreateInstance<SCO_PlayerControllerStats>(), "player_Sprite", Make("Sprite", player).AddComponent<SpriteRenderer>(),
            "smokeParticles", Particles("Smoke", player), "healParticles", Particles("Heal", player), "hitParticles", Particles("Hit", player),
            "healthFlash", healthFlash.GetComponent<Image>(), "healthIndicator", healthIndicator.GetComponent<Image>(), "myAnimator", playerObj.AddComponent<Animator>(),
            "screenShake", shake, "shakeDuration", 0.3f, "shakeIntensity", 0.2f, "flashMaterial", flashMaterial, "defaultMaterial", defaultMaterial,
            "damageCounterPool", damageCounters);
        GameObject playerHealth = Make("PlayerHealthBar");
        playerHealth.AddComponent<Slider>();
        Add<SCP_HealthBar>(playerHealth, "myPlayer", playerController);

        // Minion control: selector box, teleport points, indicator slots.
        GameObject selectorPivot = Make("SelectorPivot");
        selectorPivot.transform.localScale = Vector3.zero;
        GameObject selectorBox = Make("Selector", selectorPivot.transform, 0.5f, -0.5f);
        selectorBox.AddComponent<BoxCollider2D>().isTrigger = true;
        SCP_MinionSelector selector = Add<SCP_MinionSelector>(selectorBox, "pivot", selectorPivot.transform);
        selectorBox.SetActive(false);
        Transform[] teleportPoints = new Transform[6];
        SCP_MinionIndicator[] indicators = new SCP_MinionIndicator[6];
        for (int i = 0; i < 6; i++)
        {
            teleportPoints[i] = Make("TeleportPoint", player, i < 3 ? -1.5f : 1.5f, 1 - i % 3).transform;
            GameObject indicator = Make("Indicator", null, -7 + i, -4);
            GameObject icon = Make("Icon", indicator.transform);
            icon.AddComponent<Image>();
            GameObject mark = Make("Mark", indicator.transform);
            indicators[i] = Add<SCP_MinionIndicator>(indicator, "icon", icon.GetComponent<Image>(), "selectedMark", mark, "typeSprites", Sprites("icon", 5));
            icon.SetActive(false);
            mark.SetActive(false);
        }
        SCP_MinionManager minionManager = Add<SCP_MinionManager>(Make("MinionManager"), "AI_Manager", aiManager, "vfx_Pool", spawnEffects, "playerCamera", camera,
            "spawnPos", new[] { Make("CorpsePoint", null, 3, 2).transform, Make("CorpsePoint", null, 3, -2).transform }, "selector", selector,
            "minion_Teleport_Positions", teleportPoints, "allIndicators", indicators, "myParticles", Particles("MoveMarker", null));
        Set(aiManager, "minionController", minionManager);

        // Rooms, gates and the things in them.
        GameObject bossMap = Make("Map");
        SCP_Collectibles_Map map = bossMap.AddComponent<SCP_Collectibles_Map>();
        bossMap.SetActive(false);
        SCP_Scene room1 = Room("Room1", 0, "theme", "Welcome! Raise the fallen and find the scrolls.", out _);
        SCP_Scene room2 = Room("Room2", 21, "ruins", "", out Transform room2Content);
        SCP_AI_Base boss = Unit("Boss", AI_Types.type_Spear, AI_Faction.faction_Enemy, room2Content, 6, 3);
        Set(boss, "pushBackToPool", false, "bossScene", room2, "droppedMap", map);
        GameObject spawner = Make("Spawner", room2Content, 6, -3);
        Add<SCP_EnemySpawner>(spawner, "timer", 3f, "maxEnemies", 3, "enemyCounter", killCounter, "spawnPosition", spawner.transform,
            "enemyPools", new[] { aiManager.enemySpearPool, aiManager.enemyBlowDartPool });
        foreach (SCP_Scene room in new[] { room1, room2 })
        {
            Set(room, "gameController", gameController, "myCamera", cameraClamp, "minionManager", minionManager, "audioManager", audioManager,
                "sceneChecker", sceneChecker, "dialogueManager", dialogue, "screenFade", screenFade);
        }
        Set(room2, "bossBGM", new AudioClip("boss", 60), "bossHealthUI", boss, "myCounter", killCounter, "bossDefeated", false);
        Door("Gate", 10, 0, new Vector2(1, 12), false, dialogue);
        Door("LockedGate", 0, -5.5f, new Vector2(3, 1), true, dialogue);
        GameObject arrow = Make("Arrow", null, 8, 0);
        arrow.AddComponent<BoxCollider2D>().isTrigger = true;
        arrow.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
        arrow.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        arrow.AddComponent<SCP_SceneArrow>();
        GameObject teleportTarget = Make("TeleportTarget", null, 16, 0);
        teleportTarget.AddComponent<SpriteRenderer>();
        GameObject teleporter = Make("Teleporter", null, -6, -4);
        teleporter.AddComponent<BoxCollider2D>().isTrigger = true;
        teleporter.AddComponent<SpriteRenderer>();
        Add<SCP_TeleportPlayer>(teleporter, "target", teleportTarget.transform);

        // Skills, their icons and the tooltip they share.
        GameObject tooltipObj = Make("Tooltip");
        TextMeshProUGUI tooltipText = tooltipObj.AddComponent<TextMeshProUGUI>();
        tooltip = Add<SCP_UIFollowMouse>(tooltipObj, "playerCamera", camera);
        tooltipObj.SetActive(false);
        skillManager = Add<SCP_SkillManager>(Make("SkillManager"), "_playerPosition", playerController);
        SCP_Skill resurrect = Skill<SCP_Skill_Resurrect>("Resurrect", KeyCode.R, true, 5f, "Raises the fallen around you.", tooltipText,
            "particles", Particles("Circle", null), "minionController", minionManager, "screenFlash", flash);
        GameObject stunSprites = Make("StunSprites");
        stunSprites.SetActive(false);
        SCP_Skill stun = Skill<SCP_Skill_Stun>("Stun", KeyCode.F, true, 8f, "Stuns the enemies around you.", tooltipText,
            "player", playerController, "mySprites", stunSprites);
        stun.GetComponent<CircleCollider2D>().radius = 4;
        SCP_Skill repel = Skill<SCP_Skill_Repel>("Repel", KeyCode.E, false, 6f, "Pushes everything away.", tooltipText,
            "myParticles", Particles("Wave", null), "ignoredLayers", new[] { PlayerLayer, MinionLayer });
        repel.gameObject.layer = RepelLayer;
        repel.GetComponent<CircleCollider2D>().isTrigger = false;
        GameObject totem = Make("Totem");
        CircleCollider2D totemArea = totem.AddComponent<CircleCollider2D>();
        totemArea.isTrigger = true;
        totemArea.radius = 3;
        SpriteRenderer[] totemSprites = new SpriteRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            totemSprites[i] = Make("Level" + (i + 1), totem.transform, 0, i).AddComponent<SpriteRenderer>();
        }
        SCP_Skill_TotemBehaviour totemBehaviour = Add<SCP_Skill_TotemBehaviour>(totem, "typeSprite", Sprites("totem", 3), "totemSprite", totemSprites,
            "atkBuff", new[] { 1, 2, 3 }, "atkDebuff", new[] { 1, 2, 3 }, "spdMult", new[] { 1.2f, 1.4f, 1.6f }, "spawnEffects", Particles("Rise", totem.transform));
        totem.SetActive(false);
        string[] totemNames = { "TotemSpeed", "TotemDefence", "TotemAttack" };
        SCP_Skill[] skills = { resurrect, stun, repel, null, null, null };
        for (int i = 0; i < 3; i++)
        {
            skills[3 + i] = Skill<SCP_Skill_Totem>(totemNames[i], KeyCode.Alpha1 + i, false, 4f, "Places a totem that buffs your minions.", tooltipText,
                "_isDependent", true, "myTotem", totemBehaviour, "playerPosition", player, "totemID", i);
        }
        skillManager.allSkills = skills;

        // Scrolls, with the map manager, and the marker that eases onto them.
        GameObject scrolls = Make("Scrolls", null, 7, 4);
        GameObject oldMap = Make("OldMap", null, -8, 4);
        oldMap.AddComponent<SCP_Collectibles_Map>();
        GameObject lostMap = Make("LostMap");
        lostMap.SetActive(false);
        Add<SCP_MapManager>(scrolls, "allMaps", new List<GameObject> { oldMap, bossMap, lostMap });
        Add<SCP_ScrollUI>(scrolls, "textBox", tooltip, "text", tooltipText, "mapManager", scrolls.GetComponent<SCP_MapManager>());
        Add<SCP_UIGoTowards>(Make("Marker", null, 0, 4), "target", scrolls.transform, "startPos", new Vector3(0, 4, 0));
    }

    /// <summary>
    /// One builder for every unit: the eight pool prefabs and the boss. Enemies chase the player and
    /// turn to minions their side rays hit; minions turn to enemies.
    /// </summary>
    static SCP_AI_Base Unit(string name, AI_Types type, AI_Faction faction, Transform parent, float x = 0, float y = 0)
    {
        bool enemy = faction == AI_Faction.faction_Enemy;
        GameObject unit = Make(name, parent, x, y, enemy ? EnemyLayer : MinionLayer);
        unit.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        SCP_AI_Base ai = unit.AddComponent<SCP_AI_Base>();
        Transform pivot = Make("Pivot", unit.transform).transform;
        CircleCollider2D detection = Make("Detection", unit.transform, 0, 0, DetectionLayer).AddComponent<CircleCollider2D>();
        detection.radius = 5;
        detection.isTrigger = true;
        GameObject healthBar = Make("HealthBar", unit.transform, 0, 1);
        healthBar.AddComponent<Slider>();
        Add<SCP_HealthBar>(healthBar, "myAI", ai);
        healthBar.SetActive(false);
        GameObject damager = Make("Damager", unit.transform, 0.8f, 0);
        damager.AddComponent<BoxCollider2D>().isTrigger = true;
        Add<SCP_Damager_Base>(damager, "damagerAlliance", faction, "owner", ai);
        damager.SetActive(false);
        GameObject stunned = Make("Stunned", unit.transform);
        GameObject selectedIcon = Make("SelectedIcon", unit.transform);
        int targets = enemy ? (1 << PlayerLayer) | (1 << MinionLayer) : 1 << EnemyLayer;
        Set(ai, "AI_Stats", unitStats, "AI_Manager", aiManager, "_AI_Alliance", faction, "_AI_Type", type,
            "allTargets", enemy ? new List<Transform> { player } : new List<Transform>(),
            "AI_RC_Pivot", pivot, "AI_RC_Middle", Make("Middle", pivot).transform, "AI_Trigger", detection,
            "AI_RC_InitialLayerMask", (LayerMask)targets, "AI_RC_ChasingLayerMask", (LayerMask)(targets | (1 << ObstacleLayer)),
            // A blocked side steers to the point on the other side.
            "AI_RC_Left", Make("Left", pivot, 0, 0.4f).transform, "AI_GoTo_Left", Make("GoToLeft", pivot, 1.5f, -1.5f).transform,
            "AI_RC_Right", Make("Right", pivot, 0, -0.4f).transform, "AI_GoTo_Right", Make("GoToRight", pivot, 1.5f, 1.5f).transform,
            "changeFocusLayer", enemy ? MinionLayer : EnemyLayer, "AI_Sprite", Make("Sprite", unit.transform).AddComponent<SpriteRenderer>().transform,
            "auraParticles", Particles("Aura", unit.transform), "healParticles", Particles("Heal", unit.transform), "hitParticles", Particles("Hit", unit.transform),
            "spawnParticles", Particles("Spawn", unit.transform), "buffEffect", Particles("Buff", unit.transform), "selectionParticles", Particles("Selection", unit.transform),
            "stunSprite", stunned, "selectedIcon", selectedIcon, "healthBar", healthBar.GetComponent<SCP_HealthBar>(),
            "currentDamager", damager.GetComponent<SCP_Damager_Base>(), "attackClip", new AudioClip("attack", 0.5f), "healClip", new AudioClip("heal", 0.5f),
            "defaultMaterial", defaultMaterial, "flashMaterial", flashMaterial, "animator", unit.AddComponent<Animator>());
        stunned.SetActive(false);
        selectedIcon.SetActive(false);
        return ai;
    }

    static SCP_Scene Room(string name, float x, string music, string message, out Transform content)
    {
        GameObject room = Make(name, null, x, 0);
        room.AddComponent<BoxCollider2D>().isTrigger = true;
        room.GetComponent<BoxCollider2D>().size = new Vector2(20, 12);
        content = Make("Content", room.transform).transform;
        content.gameObject.SetActive(false);
        return Add<SCP_Scene>(room, "x_MinMax", new Vector2(x - 1.1f, x + 1.1f), "y_MinMax", new Vector2(-1, 1), "actualScene", content.gameObject,
            "normalBGM", new AudioClip(music, 60), "message", message);
    }

    static void Door(string name, float x, float y, Vector2 size, bool locked, SCP_Dialogue dialogue)
    {
        GameObject door = Make(name, null, x, y, ObstacleLayer);
        door.AddComponent<SpriteRenderer>().sprite = new Sprite("closed");
        Add<SCP_Door>(door, "DoorOpen", new Sprite("open"), "myDialogue", dialogue, "myAudioManager", audioManager, "myAudio", new AudioClip("gate", 1), "isLocked", locked);
        door.GetComponent<BoxCollider2D>().size = size;
    }

    static T Skill<T>(string name, KeyCode key, bool activated, float cooldown, string description, TextMeshProUGUI tooltipText, params object[] fields) where T : SCP_Skill
    {
        GameObject obj = Make(name, skillManager.transform);
        T skill = Add<T>(obj, fields);
        obj.GetComponent<CircleCollider2D>().isTrigger = true;
        obj.GetComponent<CircleCollider2D>().enabled = false;
        GameObject icon = Make(name + "Icon");
        Add<SCP_SkillUI>(icon, "mySkill", skill, "description", description, "textBox", tooltip, "text", tooltipText);
        Set(skill, "mySkillManager", skillManager, "activationKey", key, "activated", activated, "skillIcon", icon,
            "overlay", Make("Overlay", icon.transform).AddComponent<Image>(), "cooldown", cooldown, "particle_VFX", Particles("Effect", obj.transform),
            "audioManager", audioManager, "clip", new AudioClip(name, 1), "shake", shake, "shakeDuration", 0.2f, "shakeIntensity", 0.1f);
        return skill;
    }

    static SCP_ParticleEffects_Pool Pool(string name, GameObject prefabs)
    {
        return Add<SCP_ParticleEffects_Pool>(Make(name), "amount", 6, "myParticles", Particles(name, prefabs.transform));
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Make(name, parent).AddComponent<ParticleSystem>();
    }

    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite(name + i);
        }
        return sprites;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0)
    {
        GameObject obj = new GameObject(name);
        obj.layer = layer;
        obj.transform.SetParent(parent);
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    static T Add<T>(GameObject obj, params object[] fields) where T : Component
    {
        T component = obj.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            Engine.Set(target, (string)fields[i], fields[i + 1]);
        }
    }
}
