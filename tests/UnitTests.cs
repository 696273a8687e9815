/*
 * Drives a running level with scripted waits, key presses, mouse drags and reflected calls, then
 * checks units against fixed timings and values. It covers the enemy chase and attack cycle, idle,
 * patrol and stun timers, target choice, damage, healing and death, the boss death, health bars,
 * minion selection and orders, and resurrection. Every test begins with Level() and reads or
 * writes private fields through Get and Engine.Set, so the field names in those strings must match
 * the game's members. Many waits are chosen to land just before or just after a state change, so a
 * changed timer breaks them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

/// <summary>
/// Units: their states, hurt and death, health bars, minion commands and raising the dead.
/// </summary>
public class UnitTests : GameTest
{
    /// <summary>
    /// A negative x velocity means the enemy moves left toward the player. The waits of 1.1, 0.5
    /// and 1 seconds then step it through Attacking, AfterAttack and back to Attacking.
    /// </summary>
    [Fact]
    public void EnemySpotsThePlayerChasesItAndAttacksInACycle()
    {
        Level();
        SCP_AI_Base enemy = Enemy(4, 0);
        Do("wait 0.1");
        Assert.Equal(AI_States.state_Chasing, enemy.AI_currentState);
        Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x < 0);
        Do("wait 1.1");
        Assert.Equal(AI_States.state_Attacking, enemy.AI_currentState);
        Do("wait 0.5");
        Assert.Equal(AI_States.state_AfterAttack, enemy.AI_currentState);
        Do("wait 1");
        Assert.Equal(AI_States.state_Attacking, enemy.AI_currentState);
    }

    /// <summary>
    /// With both parts of the idle timer set to 2, the minion is still idle at 1.9 seconds and
    /// patrolling by 2.1 at speed 1. It is idle again after a further 2 seconds.
    /// </summary>
    [Fact]
    public void IdleAndPatrolFollowTheirTimersAndAStunFreezesTheUnitForItsTime()
    {
        Level();
        SCP_AI_Base minion = Raise(3, 3);
        Engine.Set(minion.AI_Stats, "_AI_IdleTimer", new Vector2(2, 2));
        Do("wait 1.9");
        Assert.Equal(AI_States.state_Idle, minion.AI_currentState);
        Do("wait 0.2");
        Assert.Equal(AI_States.state_Patrolling, minion.AI_currentState);
        Assert.Equal(1f, minion.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        Do("wait 2");
        Assert.Equal(AI_States.state_Idle, minion.AI_currentState);

        // The stun holds past 2.9 seconds and ends before 3.1, with zero velocity and the stun
        // sprite shown. The GoToOverride order given during the stun does not move it, and it
        // comes back as Idle.
        Do("wait 1");
        minion.Stun();
        minion.GoToOverride(new Vector3(-5, -5, 0));
        Do("wait 2.9");
        Assert.Equal(AI_States.state_Stunned, minion.AI_currentState);
        Assert.Equal(Vector2.zero, minion.GetComponent<Rigidbody2D>().velocity);
        Assert.True(Get<GameObject>(minion, "stunSprite").activeSelf);
        Do("wait 0.2");
        Assert.Equal(AI_States.state_Idle, minion.AI_currentState);
        Assert.False(Get<GameObject>(minion, "stunSprite").activeSelf);
    }

    /// <summary>
    /// A chaser placed straight below the player, at (1.3, -7.5), moves right with x velocity above
    /// 1 instead of going straight up.
    /// </summary>
    [Fact]
    public void ChasersSteerAwayFromABlockedSideAndTurnToWhatTheirSideRaysOrDamagersBring()
    {
        Level();
        Player.position = new Vector3(1.3f, -3.5f, 0);
        SCP_AI_Base enemy = Enemy(1.3f, -7.5f);
        Do("wait 0.1");
        Assert.Equal(AI_States.state_Chasing, enemy.AI_currentState);
        Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.x > 1);

        // Program.Start restarts the game, so Level() is needed again before the target checks.
        Program.Start();
        Level();
        SCP_AI_Base minion = Raise(2, 0.5f);
        minion.Stun();
        enemy = Enemy(4, 0);
        Do("wait 0.1");
        // The stunned minion in range is the enemy's first target.
        Assert.Equal(minion.transform, Get<List<Transform>>(enemy, "allTargets")[0]);
        // A second minion's damager is moved onto the enemy and activated. Within 0.04 seconds its
        // owner replaces the stunned minion as first target, and the enemy is chasing.
        SCP_AI_Base other = Raise(8, -5);
        SCP_Damager_Base damager = Get<SCP_Damager_Base>(other, "currentDamager");
        damager.transform.position = enemy.transform.position;
        damager.gameObject.SetActive(true);
        Do("wait 0.04");
        Assert.Equal(AI_States.state_Chasing, enemy.AI_currentState);
        Assert.Equal(other.transform, Get<List<Transform>>(enemy, "allTargets")[0]);
    }

    [Fact]
    public void EnemyTakesDamageLessItsDefenceHealsToItsMaximumAndDiesIntoACorpseAndItsPool()
    {
        Level();
        // The drop rate is set on a unit pulled from the spear pool before any enemy is placed,
        // ahead of the loot check below.
        Engine.Set(Manager.enemySpearPool.Pull().AI_Stats, "_dropRate", 100);
        SCP_AI_Base enemy = Enemy(-5, 3);
        Do("wait 0.1");
        // Worked numbers with atkDebuff at 7: a hit of 5 leaves health at 10 and shows -0. A hit
        // of 9 takes 2, leaving 8, and swaps the sprite's material to flash.
        enemy.atkDebuff = 7;
        enemy.OnDamage(5);
        Assert.Equal(10, enemy.currentHealth);
        Assert.Contains(All<TextMeshProUGUI>(), text => text.text == "-0");
        enemy.OnDamage(9);
        Assert.Equal(8, enemy.currentHealth);
        Assert.Equal("flash", Get<Transform>(enemy, "AI_Sprite").GetComponent<SpriteRenderer>().material.name);
        // Healing 5 from 8 stops at the maximum of 10, yet the text still shows the full +5.
        enemy.OnHeal(5);
        Assert.Equal(10, enemy.currentHealth);
        Assert.Contains(All<TextMeshProUGUI>(), text => text.text == "+5");

        // The kill counter is set before the lethal hit so that the death moves its slider to 1.
        enemy.AI_Counter = Find<SCP_AI_Counter>("KillCounter");
        // The lethal hit disables the enemy and leaves a spear corpse and loot at (-5, 3). It also
        // plays particles at (-5, 5) and returns the enemy to the spear pool, so the next Pull
        // hands back the same unit.
        enemy.OnDamage(100);
        Assert.False(enemy.gameObject.activeSelf);
        SCP_Corpse corpse = All<SCP_Corpse>().Find(c => c.transform.position == new Vector3(-5, 3, 0));
        Assert.Equal(AI_Types.type_Spear, corpse.corpseType);
        Assert.Equal(new Vector3(-5, 3, 0), GameObject.Find("Loot(Clone)").transform.position);
        Assert.Contains(All<ParticleSystem>(), p => p.isPlaying && p.transform.position == new Vector3(-5, 5, 0));
        Assert.Equal(1, Get<Slider>(enemy.AI_Counter, "mySlider").value);
        Assert.Same(enemy, Manager.enemySpearPool.Pull());
        // The corpse is still active after 9.8 seconds and gone by 10.1.
        Do("wait 9.8");
        Assert.True(corpse.gameObject.activeSelf);
        Do("wait 0.3");
        Assert.False(corpse.gameObject.activeSelf);
    }

    [Fact]
    public void BossDeathDropsTheMapAndTurnsItsRoomToNormalMusic()
    {
        Level();
        // Holding D for 2.5 seconds reaches Room2, where the boss clip plays.
        Do("hold D 2.5");
        Assert.Equal("boss", Find<AudioSource>("AudioManager").clip.name);
        SCP_AI_Base boss = Find<SCP_AI_Base>("Boss");
        // A hit of 10 kills the boss: the room is marked defeated, the ruins clip plays and the
        // Map appears at (27, 3). Unlike other enemies, the boss does not come back out of the
        // spear pool.
        Do("call Boss OnDamage 10");
        Assert.True(Find<SCP_Scene>("Room2").bossDefeated);
        Assert.Equal("ruins", Find<AudioSource>("AudioManager").clip.name);
        Assert.Equal(new Vector3(27, 3, 0), GameObject.Find("Map").transform.position);
        Assert.False(boss.gameObject.activeSelf);
        Assert.NotSame(boss, Manager.enemySpearPool.Pull());
    }

    [Fact]
    public void HealthBarsShowThePlayersAndAUnitsHealthAgainstTheirMaximum()
    {
        Level();
        SCP_AI_Base enemy = Enemy(-6, 4);
        // Worked numbers: the player bar shows 70 of 100 after a hit of 30. The enemy bar shows 6
        // of 10, because the enemy takes the full 4.
        Do("call Player OnDamage 30", "wait 0.1");
        enemy.OnDamage(4);
        Do("wait 0.1");
        Slider player = Find<Slider>("PlayerHealthBar");
        Slider unit = Get<SCP_HealthBar>(enemy, "healthBar").healthBar;
        Assert.Equal(new[] { 100f, 70f, 10f, 6f }, new[] { player.maxValue, player.value, unit.maxValue, unit.value });
    }

    [Fact]
    public void MinionsAreBoxSelectedClickToggledSentToTheCursorAndDeselected()
    {
        Level();
        SCP_AI_Base first = Raise(2, 2), second = Raise(3, 2), third = Raise(-3, -3);
        // The long idle timer keeps the first minion still, so the zero-tolerance position check
        // below holds.
        Engine.Set(first.AI_Stats, "_AI_IdleTimer", new Vector2(100, 100));
        // The box dragged from (1, 3) to (4, 1) encloses the minions at (2, 2) and (3, 2) but not
        // the one at (-3, -3).
        Do("wait 0.1", "drag 1 3 4 1");
        Assert.Equal(new[] { true, true, false }, new[] { first.isSelected, second.isSelected, third.isSelected });
        // Three slots show an icon for the three minions and the fourth is empty. Only the two
        // selected minions' slots show a mark.
        List<SCP_MinionIndicator> slots = All<SCP_MinionIndicator>();
        Assert.Equal(new[] { true, true, true, false }, new[] { Icon(slots[0]), Icon(slots[1]), Icon(slots[2]), Icon(slots[3]) });
        Assert.Equal(new[] { true, true, false }, new[] { Mark(slots[0]), Mark(slots[1]), Mark(slots[2]) });

        // The click lands on the first minion and toggles it off, clearing its slot mark.
        Do("click MinionSpear(Clone)");
        Assert.False(first.isSelected);
        Assert.False(Mark(slots[0]));
        // A right-click at (-2, -1) sends only the still-selected second minion. After 2 seconds
        // it idles within 0.3 of that point, a MoveMarker plays there, and the first minion has
        // not moved.
        Do("mouse -2 -1", "press Mouse1", "wait 2");
        Near(new Vector3(-2, -1, 0), second.transform.position, 0.3f);
        Assert.Equal(AI_States.state_Idle, second.AI_currentState);
        Near(new Vector3(2, 2, 0), first.transform.position, 0);
        Assert.Contains(All<ParticleSystem>(), p => p.name == "MoveMarker" && (p.transform.position - new Vector3(-2, -1, 0)).magnitude < 0.01f);
        // The middle button deselects every minion and empties the selected list.
        Do("press Mouse2");
        Assert.False(second.isSelected);
        Assert.Empty(Minions.selectedMinions);
    }

    [Fact]
    public void AllMinionsAreSelectedTeleportedBesideThePlayerAndDestroyedLeavingOneSpearCorpse()
    {
        Level();
        SCP_AI_Base first = Raise(2, 2), second = Raise(-3, -3);
        Do("call MinionManager SelectAllMinions");
        Assert.True(first.isSelected && second.isSelected);
        Assert.Equal(2, Minions.selectedMinions.Count);
        // Teleported minions stand 1.5 units left of the player, the first one unit above the
        // second. Destroying them all empties the minion list and brings the spear corpse count to
        // 2.
        Do("hold D 0.5", "call MinionManager TeleportAllMinions");
        Near(Player.position + new Vector3(-1.5f, 1, 0), first.transform.position);
        Near(Player.position + new Vector3(-1.5f, 0, 0), second.transform.position);
        Do("call MinionManager DestroyAllMinions");
        Assert.Empty(Minions.allMinions);
        Assert.Equal(2, All<SCP_Corpse>().FindAll(c => c.corpseType == AI_Types.type_Spear).Count);
    }

    [Fact]
    public void ResurrectRaisesCorpsesInItsCircleAsTheirTypeSixAtMostAndARaisedCorpseNoLongerDecays()
    {
        Level();
        // Kills one blow-dart and five spear enemies in a row from x = -3 to 2; after this the
        // level holds 7 corpses.
        for (int i = 0; i < 6; i++)
        {
            SCP_AI_Base enemy = (i == 0 ? Manager.enemyBlowDartPool : Manager.enemySpearPool).Pull();
            enemy.transform.position = new Vector3(-3 + i, -1, 0);
            enemy.gameObject.SetActive(true);
            enemy.OnDamage(100);
        }
        Assert.Equal(7, All<SCP_Corpse>().Count);
        // Pressing R raises 6 of the 7 corpses and leaves one. The blow-dart corpse rises as a
        // blow-dart unit at its own spot, and the screen flash goes above 0.9 alpha.
        Do("press R");
        Assert.Equal(6, Minions.allMinions.Count);
        Assert.Single(All<SCP_Corpse>());
        Assert.Contains(Minions.allMinions, m => m.AI_Type == AI_Types.type_Blowdart && m.transform.position == new Vector3(-3, -1, 0));
        Assert.True(Find<Image>("ScreenFlash").color.a > 0.9f);

        // After 10.5 seconds the corpse manager's waiting list holds 7 entries, all distinct.
        Do("wait 10.5");
        List<SCP_Corpse> waiting = Get<List<SCP_Corpse>>(Manager.corpseManager, "waitingCorpses");
        Assert.Equal(7, waiting.Count);
        Assert.Equal(7, new HashSet<SCP_Corpse>(waiting).Count);
        // OnFlash 0.5 starts the flash at half alpha; after 0.02 seconds it is between 0.45 and
        // 0.5.
        Do("call ScreenFlash OnFlash 0.5", "wait 0.02");
        Assert.InRange(Find<Image>("ScreenFlash").color.a, 0.45f, 0.5f);
    }

    /// <summary>
    /// True when the slot's private icon object is active.
    /// </summary>
    static bool Icon(SCP_MinionIndicator slot)
    {
        return Get<Image>(slot, "icon").gameObject.activeSelf;
    }

    /// <summary>
    /// True when the slot's private selected mark is active.
    /// </summary>
    static bool Mark(SCP_MinionIndicator slot)
    {
        return Get<GameObject>(slot, "selectedMark").activeSelf;
    }
}
