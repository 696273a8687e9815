/*
 * Plays a level through text commands (press, hold, wait, enter, exit, click, call) and checks the
 * results by finding objects by name and reading private fields through Get. Each expected fill
 * amount, timer, scale or position is traced from the sum of the waits since the cast, the given
 * spawn points and the movement keys held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Xunit;

/// <summary>
/// Skills, their icons and the other UI: tooltip, scrolls and the marker.
/// </summary>
public class SkillTests : GameTest
{
    [Fact]
    public void ACastFreezesThePlayerPlaysItsEffectsAndCoolsDownWhileTheIconShowsAndCasts()
    {
        Level();
        SCP_Skill stun = Find<SCP_Skill>("Stun");
        Image overlay = Get<Image>(stun, "overlay");
        Do("press F");
        Assert.True(Player.GetComponent<Animator>().GetBool("isCasting"));
        Assert.True(Get<ParticleSystem>(stun, "particle_VFX").isPlaying);
        Assert.Equal("Stun", Find<AudioSource>("AudioManager").lastPlayed.name);
        Do("wait 0.1");
        Assert.NotEqual(Vector3.zero, GameObject.Find("Main Camera").transform.localPosition);
        Do("wait 3.9");
        // 0.1 s plus 3.9 s is 4 s into the cooldown, and the fill is expected near half.
        Assert.InRange(overlay.fillAmount, 0.48f, 0.52f);
        Do("press F");
        // A second press during the cooldown must not restart it; the lower bound allows the fill
        // to drop a little during the press.
        Assert.InRange(overlay.fillAmount, 0.47f, 0.51f);
        Do("wait 4");
        // Four more seconds make 8 s after the cast, when the fill is expected to reach zero and
        // the skill to be ready.
        Assert.Equal(0, overlay.fillAmount);
        Assert.True(Get<bool>(stun, "isReady"));

        Do("enter ResurrectIcon");
        Assert.Equal("Raises the fallen around you.", Find<TextMeshProUGUI>("Tooltip").text);
        // Leaving the icon removes the tooltip, and a right click must not cast.
        Do("exit ResurrectIcon", "click ResurrectIcon Right");
        Assert.Null(GameObject.Find("Tooltip"));
        Assert.True(Get<bool>(Find<SCP_Skill>("Resurrect"), "isReady"));
        // With no button named, the click counts as a cast, so the skill is no longer ready.
        Do("click ResurrectIcon");
        Assert.False(Get<bool>(Find<SCP_Skill>("Resurrect"), "isReady"));
    }

    [Fact]
    public void ALockedSkillIgnoresItsKeyUntilActivatedAndDependentSkillsShareOneCooldown()
    {
        Level();
        SCP_Skill[] totems = { Find<SCP_Skill>("TotemSpeed"), Find<SCP_Skill>("TotemDefence"), Find<SCP_Skill>("TotemAttack") };
        Assert.Null(GameObject.Find("TotemSpeedIcon"));
        // Alpha1 is pressed while the icon is still hidden.
        Do("press Alpha1");
        Get<GameObject>(totems[0], "skillIcon").SetActive(true);
        // Even with the icon forced visible, the locked skill places no totem and stays ready.
        Do("click TotemSpeedIcon");
        Assert.Null(GameObject.Find("Totem"));
        Assert.True(Get<bool>(totems[0], "isReady"));

        Do("call TotemSpeed Activate", "call TotemDefence Activate", "call TotemAttack Activate");
        Assert.NotNull(GameObject.Find("TotemSpeedIcon"));
        Do("press Alpha1");
        Assert.NotNull(GameObject.Find("Totem"));
        foreach (SCP_Skill totem in totems)
        {
            Assert.False(Get<bool>(totem, "isReady"));
            // A single press starts all three totem cooldowns, each just under 4 s, while Stun
            // stays ready.
            Assert.InRange(Get<float>(totem, "currentTimer"), 3.9f, 4);
        }
        Assert.True(Get<bool>(Find<SCP_Skill>("Stun"), "isReady"));
        // Alpha2 during the shared cooldown is ignored, so the level stays 1, and after 4 s the
        // skills are ready again.
        Do("press Alpha2", "wait 4");
        Assert.Equal(1, Find<SCP_Skill_TotemBehaviour>("Totem").currentLevel);
        Assert.True(Get<bool>(totems[1], "isReady"));
    }

    [Fact]
    public void StunFreezesTheEnemiesInItsBurstButNotTheMinions()
    {
        Level();
        SCP_AI_Base enemy = Enemy(2, -2), minion = Raise(-2, 2);
        // The enemy at (2, -2) and the minion at (-2, 2) are both within the burst, which the test
        // expects to stun the enemy alone.
        Do("wait 0.1", "press F");
        Assert.Equal(AI_States.state_Stunned, enemy.AI_currentState);
        Assert.NotEqual(AI_States.state_Stunned, minion.AI_currentState);
        Assert.NotNull(GameObject.Find("StunSprites"));
        Do("wait 0.5");
        Assert.Null(GameObject.Find("StunSprites"));
        // Half a second after the cast the sprites are gone and the collider is off.
        Assert.False(Find<CircleCollider2D>("Stun").enabled);
    }

    [Fact]
    public void RepelWaveGrowsFromThePlayerForItsTimeAndPassesThroughTheIgnoredLayers()
    {
        Level();
        SCP_AI_Base enemy = Enemy(3, -3), minion = Raise(-3, 3);
        Get<List<Transform>>(enemy, "allTargets").Clear();
        Do("wait 0.1", "call Repel Activate", "hold D 0.2");
        enemy.ChangeState(AI_States.state_Patrolling);
        minion.ChangeState(AI_States.state_Patrolling);
        Vector2 enemyWay = Get<Vector2>(enemy, "AI_CurrentPatrolVelocity"), minionWay = Get<Vector2>(minion, "AI_CurrentPatrolVelocity");
        Do("press E", "wait 0.5");
        Transform wave = GameObject.Find("Repel").transform;
        // The wave is expected at (1, 0), where the 0.2 s hold of D left the player.
        Near(new Vector3(1, 0, 0), wave.position);
        // 5.4 after 0.5 s is 10.8 units a second; the later check allows 0.4 around 10.
        Near(new Vector3(5.4f, 5.4f, 5.4f), wave.localScale);
        Assert.True(wave.GetComponent<CircleCollider2D>().enabled);
        Do("wait 0.6");
        Assert.False(wave.GetComponent<CircleCollider2D>().enabled);
        Near(new Vector3(10, 10, 10), wave.localScale, 0.4f);
        Assert.NotEqual(enemyWay, Get<Vector2>(enemy, "AI_CurrentPatrolVelocity"));
        // The enemy's patrol velocity must change while the minion's stays as it was.
        Assert.Equal(minionWay, Get<Vector2>(minion, "AI_CurrentPatrolVelocity"));
    }

    [Fact]
    public void TotemsStackUpToThreeLevelsBuffMinionsAndArePlacedAnewWhenFullFarOrExpired()
    {
        Level();
        SCP_AI_Base minion = Raise(1, 1);
        Engine.Set(minion.AI_Stats, "_AI_IdleTimer", new Vector2(100, 100));
        Do("call TotemSpeed Activate", "call TotemDefence Activate", "call TotemAttack Activate");
        SCP_Skill_TotemBehaviour totem = Get<SCP_Skill_TotemBehaviour>(Find<SCP_Skill>("TotemSpeed"), "myTotem");
        Do("press Alpha1", "wait 4.1");
        // 4.1 s after Alpha1 the level-1 totem gives the minion a speed multiplier of 1.2.
        Assert.Equal(1.2f, minion.spdMult);
        Assert.True(minion.buffEffect.gameObject.activeSelf);
        Do("press Alpha2", "wait 4.1", "press Alpha3", "wait 0.1");
        Assert.Equal(3, totem.currentLevel);
        // At level 3 the speed value stays 1.2 and the two attack values are expected at 1.
        Assert.Equal((1.2f, 1, 1), (minion.spdMult, minion.atkDebuff, minion.atkBuff));
        Do("wait 4", "press Alpha1");
        // A press once the cooldown is over, with the totem already at level 3, starts it again at
        // level 1.
        Assert.Equal(1, totem.currentLevel);

        // 10.1 s later the totem has expired and every buff is back to its default.
        Do("wait 10.1");
        Assert.False(totem.gameObject.activeSelf);
        Assert.Equal((1f, 0, 0), (minion.spdMult, minion.atkDebuff, minion.atkBuff));
        Assert.False(minion.buffEffect.gameObject.activeSelf);

        // Walking away and placing again puts the totem at the player with level 1.
        Do("press Alpha2", "hold A 2.4", "hold S 1", "wait 0.7", "press Alpha3");
        Near(Player.position, totem.transform.position);
        Assert.Equal(1, totem.currentLevel);
    }

    [Fact]
    public void ScrollIconTellsHowManyMapsAreFound()
    {
        Level();
        Do("enter Scrolls");
        // One scroll counts as found at the start; activating allMaps[2] raises the count to 2.
        Assert.StartsWith("1 scrolls found!", Find<TextMeshProUGUI>("Tooltip").text);
        Do("exit Scrolls");
        Assert.Null(GameObject.Find("Tooltip"));
        Find<SCP_MapManager>("Scrolls").allMaps[2].SetActive(true);
        Do("enter Scrolls");
        Assert.StartsWith("2 scrolls found!", Find<TextMeshProUGUI>("Tooltip").text);
    }

    [Fact]
    public void MarkerEasesFromItsStartOntoItsTarget()
    {
        Level();
        Do("call Marker Activate 0 0", "wait 0.5");
        // 0.5 s after activation the marker is expected at (1.75, 1), on its way from (0, 0);
        // after 1.1 s it sits on the Scrolls icon.
        Near(new Vector3(1.75f, 1, 0), GameObject.Find("Marker").transform.position);
        Do("wait 0.6");
        Near(GameObject.Find("Scrolls").transform.position, GameObject.Find("Marker").transform.position);
    }
}
