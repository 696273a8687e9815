using UnityEngine;
/// <summary>
/// Holds the pools and managers that every unit reaches through its AI_Manager.
/// </summary>
public class SCP_AI_Manager : MonoBehaviour
{
    [Header("Minion Pools")]
    public SCP_AI_Pool minionSpearPool;
    public SCP_AI_Pool minionBlowDartPool;
    public SCP_AI_Pool minionHealerPool;
    public SCP_AI_Pool minionFishHookPool;

    [Header("Enemy Pools")]
    public SCP_AI_Pool enemySpearPool;
    public SCP_AI_Pool enemyBlowDartPool;
    public SCP_AI_Pool enemyHealerPool;
    public SCP_AI_Pool enemyFishHookPool;

    [Header("Other Pools")]
    public SCP_CorpseManager corpseManager;
    public SCP_DamageCounterPool damageCounterPool;
    public SCP_ParticleEffects_Pool deathParticlesPool;
    public SCP_CollectiblesPool collectiblesPool;

    [Header("Minion Settings")]
    public SCP_MinionManager minionController;
}
