using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the example does and plays it with the example's commands; the
/// engine is one static loop, so tests run one at a time.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Random.InitState(7);
        Program.Start();
    }

    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Assert.DoesNotContain("error:", Program.Execute(line));
        }
    }

    /// <summary>
    /// Skips the intro; the Level's first frame puts the player in Room1.
    /// </summary>
    protected static void Level()
    {
        Do("press Space");
    }

    protected static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)Program.Get(target, field);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
    {
        Assert.True((expected - actual).magnitude <= within, "expected " + expected + " but was " + actual);
    }

    protected static SCP_AI_Manager Manager => Find<SCP_AI_Manager>("AI_Manager");
    protected static SCP_MinionManager Minions => Find<SCP_MinionManager>("MinionManager");
    protected static Transform Player => GameObject.Find("Player").transform;

    protected static List<T> All<T>() where T : Component
    {
        List<T> found = new List<T>();
        foreach (GameObject obj in Engine.objects)
        {
            if (obj.activeInHierarchy && obj.GetComponent<T>())
            {
                found.Add(obj.GetComponent<T>());
            }
        }
        return found;
    }

    /// <summary>
    /// Brings an enemy spear from its pool to a point, as SCP_EnemySpawner does.
    /// </summary>
    protected static SCP_AI_Base Enemy(float x, float y)
    {
        SCP_AI_Base enemy = Manager.enemySpearPool.Pull();
        enemy.transform.position = new Vector3(x, y, 0);
        enemy.gameObject.SetActive(true);
        return enemy;
    }

    /// <summary>
    /// Raises a minion from a new corpse at a point, as SCP_Skill_Resurrect does.
    /// </summary>
    protected static SCP_AI_Base Raise(float x, float y)
    {
        Minions.Spawn(Manager.corpseManager.Pull().gameObject, AI_Types.type_Spear, new Vector3(x, y, 0));
        return Minions.allMinions[Minions.allMinions.Count - 1];
    }
}
