/*
 * Plays the intro, the player, the camera and the rooms through scripted input, and checks them
 * against fixed timings and positions. Most tests start from Level(). The intro test starts in the
 * intro scene and then calls Program.Start to check skipping. Positions such as x = 4.9 after one
 * second of holding D, and reaching Room2 after 2.5 seconds, follow from the player's walking
 * speed of 5. Later room and camera checks therefore depend on that speed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

/// <summary>
/// The intro, the player, the camera and the rooms with what stands in them.
/// </summary>
public class WorldTests : GameTest
{
    /// <summary>
    /// Worked timing: screen one is at full alpha at 0.1 seconds and about half faded at 3.5. By
    /// 4.5 it is hidden and screen two is at full alpha. Screen two gives way to screen three by
    /// 8.5, and Level loads by 12.5.
    /// </summary>
    [Fact]
    public void IntroPlaysEachScreenInTurnThenLoadsTheLevelAndAnyKeySkipsIt()
    {
        Do("wait 0.1");
        CanvasGroup[] screens = { Find<CanvasGroup>("Screen1"), Find<CanvasGroup>("Screen2"), Find<CanvasGroup>("Screen3") };
        Assert.Equal(new[] { 1f, 0f, 0f }, new[] { screens[0].alpha, screens[1].alpha, screens[2].alpha });
        Do("wait 3.4");
        Assert.InRange(screens[0].alpha, 0.4f, 0.6f);
        Do("wait 1");
        Assert.False(screens[0].gameObject.activeSelf);
        Assert.Equal(1f, screens[1].alpha);
        Do("wait 4");
        Assert.False(screens[1].gameObject.activeSelf);
        Assert.Equal(1f, screens[2].alpha);
        Assert.Equal("Intro", Engine.activeScene);
        Do("wait 4");
        Assert.Equal("Level", Engine.activeScene);

        // After a restart, pressing Return skips straight to Level.
        Program.Start();
        Do("press Return");
        Assert.Equal("Level", Engine.activeScene);
    }

    [Fact]
    public void WalkingMovesAtTheStatSpeedTurnsTheSpriteAndWaitsOutACast()
    {
        Level();
        Do("hold D 1");
        Near(new Vector3(4.9f, 0, 0), Player.position);
        SCP_PlayerController player = Player.GetComponent<SCP_PlayerController>();
        Assert.True(Player.GetComponent<Animator>().GetBool("isMoving"));
        Assert.True(Get<ParticleSystem>(player, "smokeParticles").isPlaying);
        Assert.Equal("footstep", Find<AudioSource>("AudioManager").lastPlayed.name);

        // Holding W together with A still gives a speed of 5, so diagonal movement is not faster.
        // Facing left flips the sprite's x scale to -1.
        Input.SetKey(KeyCode.W, true);
        Do("hold A 0.5");
        Input.SetKey(KeyCode.W, false);
        Assert.Equal(5f, Player.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        Assert.False(player.isFacingRight);
        Assert.Equal(-1f, player.player_Sprite.transform.localScale.x);

        // After a cast, 0.4 seconds of holding D neither moves the player nor turns it right.
        // Another 0.5 seconds moves it more than one unit.
        Do("wait 0.1", "call Player Cast");
        Vector3 castAt = Player.position;
        Do("hold D 0.4");
        Near(castAt, Player.position, 0);
        Assert.False(player.isFacingRight);
        Do("hold D 0.5");
        Assert.True(Player.position.x > castAt.x + 1);
    }

    [Fact]
    public void PlayerIsHurtHealedAndLosesALifeAtZeroUntilTheGameIsOver()
    {
        Level();
        SCP_PlayerController player = Player.GetComponent<SCP_PlayerController>();
        // A hit of 30 leaves 70 and puts the health flash at full alpha. It also sets the
        // indicator alpha to 0.3, the share of health lost, and shakes the camera.
        Do("call Player OnDamage 30");
        Assert.Equal(70, player.currentHealth);
        Assert.Equal(1f, Find<Image>("HealthFlash").color.a);
        Assert.Equal(0.3f, Find<Image>("HealthIndicator").color.a, 3);
        Assert.Equal("-30", Find<TextMeshProUGUI>("DamageCounter(Clone)").text);
        Assert.True(Get<ParticleSystem>(player, "hitParticles").isPlaying);
        Do("wait 0.1");
        Assert.NotEqual(Vector3.zero, GameObject.Find("Main Camera").transform.localPosition);
        Assert.InRange(Find<Image>("HealthFlash").color.a, 0.4f, 0.6f);

        // Healing 50 from 70 stops at 100 while the text shows the full +50, and the indicator
        // alpha goes back to 0.
        Do("call Player OnHeal 50");
        Assert.Equal(100, player.currentHealth);
        Assert.Contains(All<TextMeshProUGUI>(), text => text.text == "+50");
        Assert.Equal(0f, Find<Image>("HealthIndicator").color.a);

        // A hit of 100 and then one of 120 leave health at 100 with the level still running. One
        // more hit of 100 returns the game to Intro within 0.1 seconds.
        Do("call Player OnDamage 100", "call Player OnDamage 120");
        Assert.Equal(100, player.currentHealth);
        Assert.Equal("Level", Engine.activeScene);
        Do("call Player OnDamage 100", "wait 0.1");
        Assert.Equal("Intro", Engine.activeScene);
    }

    [Fact]
    public void CameraFollowsInsideTheRoomAndLooksAtTheBossOnEntering()
    {
        Level();
        Transform camera = GameObject.Find("CameraRig").transform;
        // The camera follows the player's x inside the room's range; 22.1 is the upper end of
        // Room2's clamp. Two seconds after entering, it has turned toward the boss and settles at
        // 19.9.
        Do("hold D 1");
        Near(new Vector3(1.1f, 0, -10), camera.position);
        Do("hold D 1.5");
        Near(new Vector3(22.1f, 1, -10), camera.position);
        Do("wait 2");
        Near(new Vector3(19.9f, 0, -10), camera.position);
    }

    [Fact]
    public void EnteringARoomSetsItUpOnceAndEveryEntryRedoesFadeLookAndCounter()
    {
        Level();
        Assert.Equal("Welcome! Raise the fallen and find the scrolls.", Find<TextMeshProUGUI>("TextBox").text);
        Assert.Equal("theme", Find<AudioSource>("AudioManager").clip.name);
        Assert.Null(GameObject.Find("Spawner"));
        Assert.Equal(2, All<SCP_Damager_Base>().Count);
        // Entering Room2 with a raised minion makes the room current and sets the clamp to
        // 19.9–22.1. It also starts the spawner, moves the minion near (9.2, 1), plays the boss
        // clip, fades the room and shows the kill slider. Damagers drop from 2 to none.
        Do("press R", "wait 4", "hold D 2.5");
        SCP_Scene room2 = Find<SCP_Scene>("Room2");
        SCP_CameraClamp camera = Find<SCP_CameraClamp>("CameraRig");
        SCP_AI_Base minion = Minions.allMinions[0];
        Assert.Equal(room2, Find<SCP_SceneChecker>("SceneChecker").currentScene);
        Assert.Equal(new Vector2(19.9f, 22.1f), camera.x_MinMax);
        Assert.NotNull(GameObject.Find("Spawner"));
        Near(new Vector3(9.2f, 1, 0), minion.transform.position, 0.5f);
        Assert.Equal("boss", Find<AudioSource>("AudioManager").clip.name);
        Assert.InRange(Find<CanvasGroup>("RoomFade").alpha, 0.5f, 1);
        Assert.NotNull(GameObject.Find("KillSlider"));
        Assert.Empty(All<SCP_Damager_Base>());

        // After the boss dies and the player leaves, the kill slider and the boss health bar are
        // hidden.
        Do("call Boss OnDamage 1", "hold W 1.5");
        Assert.Null(GameObject.Find("KillSlider"));
        Assert.False(Get<SCP_HealthBar>(Find<SCP_AI_Base>("Boss"), "healthBar").gameObject.activeSelf);
        // On re-entry the stunned minion stays at (15, 5). The slider and the fade come back, and
        // the camera's secondary target is again the boss.
        minion.transform.position = new Vector3(15, 5, 0);
        minion.Stun();
        Do("hold S 1");
        Near(new Vector3(15, 5, 0), minion.transform.position, 0);
        Assert.NotNull(GameObject.Find("KillSlider"));
        Assert.InRange(Find<CanvasGroup>("RoomFade").alpha, 0.1f, 0.5f);
        Assert.Equal(Find<SCP_AI_Base>("Boss").transform, camera.secondaryTarget);
    }

    [Fact]
    public void ArrowFadesInWhileThePlayerStandsInItAndOutAfter()
    {
        Level();
        SpriteRenderer arrow = Find<SpriteRenderer>("Arrow");
        // The arrow's alpha reaches 0.7 while the player stands in it and falls to zero or below
        // after the player walks out.
        Do("hold D 1.5", "wait 1");
        Assert.Equal(0.7f, arrow.color.a);
        Do("hold A 1", "wait 0.5");
        Assert.True(arrow.color.a <= 0);
    }

    [Fact]
    public void TeleporterMovesOnlyThePlayerAndHidesPadAndTarget()
    {
        Level();
        // The stunned minion stays at (-6, -4) while the player steps onto the pad and lands near
        // (16, -0.8). The pad and target sprites are then disabled.
        SCP_AI_Base minion = Raise(-6, -4);
        minion.Stun();
        Do("wait 0.2");
        Near(new Vector3(-6, -4, 0), minion.transform.position);
        Do("hold A 1.2", "hold S 0.8");
        Near(new Vector3(16, -0.8f, 0), Player.position, 0.25f);
        Assert.False(Find<SpriteRenderer>("Teleporter").enabled);
        Assert.False(Find<SpriteRenderer>("TeleportTarget").enabled);
    }

    [Fact]
    public void LockedGateSaysThereIsNoKeyAndAnUnlockedOneOpens()
    {
        Level();
        Do("hold S 1.1");
        Assert.Equal("I don't have the key to unlock this gate.", Find<TextMeshProUGUI>("TextBox").text);
        Assert.True(Find<BoxCollider2D>("LockedGate").enabled);
        Do("hold W 1.1");
        BoxCollider2D gate = Find<BoxCollider2D>("Gate");
        // Frames advance with D held until the gate collider turns off, so the test does not
        // depend on how long the opening takes.
        Input.SetKey(KeyCode.D, true);
        while (gate.enabled)
        {
            Engine.Frame();
        }
        Assert.Equal("gate", Find<AudioSource>("AudioManager").lastPlayed.name);
        Assert.Equal("open", gate.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Gate is unlocked!", Find<TextMeshProUGUI>("TextBox").text);
    }

    [Fact]
    public void SpawnerBringsEnemiesUpToItsCapAndStartsAgainWhenAllAreDead()
    {
        Level();
        // Worked timing after entering Room2: one enemy by 2.9 seconds, three by 8.9, and still
        // three at 12.4, so three is the cap. Killing them fills the kill slider to 3, and a new
        // enemy appears within 3.1 seconds.
        Do("hold D 2.5", "wait 2.9");
        Assert.Single(Spawned());
        Do("wait 6");
        Assert.Equal(3, Spawned().Count);
        Do("wait 3.5");
        Assert.Equal(3, Spawned().Count);
        foreach (SCP_AI_Base enemy in Spawned())
        {
            enemy.OnDamage(100);
        }
        Assert.Empty(Spawned());
        Assert.Equal(3, Find<Slider>("KillSlider").value);
        Do("wait 3.1");
        Assert.Single(Spawned());
    }

    /// <summary>
    /// Counts every unit whose name ends in (Clone), the suffix Unity gives instantiated objects.
    /// </summary>
    static System.Collections.Generic.List<SCP_AI_Base> Spawned()
    {
        return All<SCP_AI_Base>().FindAll(unit => unit.name.EndsWith("(Clone)"));
    }
}
