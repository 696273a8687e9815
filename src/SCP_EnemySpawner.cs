/*
 * Spawns pooled enemies at one point on a timer. Each SpawnTimer run waits timer seconds and calls
 * SpawnEnemy, which starts the next timer only while fewer than maxEnemies are listed, so spawning
 * pauses at the cap. DecreaseAmount removes an enemy; once the list is empty, a fresh timer starts
 * unless one is already waiting.
 */
using System.Collections.Generic;
using UnityEngine;
public class SCP_EnemySpawner : MonoBehaviour
{
    [Header("Spawner Settings")]
    [SerializeField]
    private SCP_AI_Pool[] enemyPools;
    [SerializeField]
    private float timer = 10f;
    [SerializeField]
    private Transform spawnPosition;
    [SerializeField]
    private int maxEnemies = 5;
    [SerializeField]
    private List<SCP_AI_Base> currentEnemies = new List<SCP_AI_Base>();
    private bool isSpawning = false;
    [Space(10)]
    [SerializeField]
    private SCP_AI_Counter enemyCounter;

    private void Start()
    {
        StartCoroutine(SpawnTimer());
    }
    public void SpawnEnemy()
    {
        // Random.Range with int bounds excludes the upper bound, so each pool index from 0 to
        // Length-1 can be picked.
        SCP_AI_Base enemy = enemyPools[UnityEngine.Random.Range(0, enemyPools.Length)].Pull();
        enemy.transform.position = spawnPosition.position;
        enemy.mySpawner = this;
        currentEnemies.Add(enemy);
        if(enemyCounter)
        {
            enemy.AI_Counter = enemyCounter;
        }
        else
        {
            enemy.AI_Counter = null;
        }

        enemy.gameObject.SetActive(true);
        enemy.Spawn();

        if(currentEnemies.Count < maxEnemies)
        {
            StartCoroutine(SpawnTimer());
        }
    }
    public void DecreaseAmount(SCP_AI_Base deadEnemy)
    {
        currentEnemies.Remove(deadEnemy);
        if(currentEnemies.Count == 0)
        {
            if(!isSpawning)
            {
                StopAllCoroutines();
                StartCoroutine(SpawnTimer());
            }
        }
    }
    private System.Collections.IEnumerator SpawnTimer()
    {
        isSpawning = true;
        yield return new WaitForSeconds(timer);
        isSpawning = false;
        SpawnEnemy();
    }
}
