using UnityEngine;
[CreateAssetMenu(fileName = "AIStats", menuName = "Custom Scriptable Objects/AI Stats", order = 2)]
public class SCO_AI_Stats : ScriptableObject
{
    [Header("Health Settings")]
    [SerializeField]
    private int _AI_MaxHealth = 10;

    [Header("Speed Settings")]
    [SerializeField]
    private float _AI_PatrollingSpeed = 1f;
    [SerializeField]
    private float _AI_ChaseSpeed = 3f;
    [SerializeField]
    private float _AI_StrafeSpeed = 3f;
    [SerializeField]
    private float _AI_GoToSpeed = 4f;

    [Header("Range Settings")]
    [SerializeField]
    private float _AI_RangeFromTarget = 1f;
    [SerializeField]
    private float _AI_RangeFromMouse = 0.2f;

    [Header("Timer Settings")]
    [SerializeField]
    private Vector2 _AI_IdleTimer = new Vector2(1f, 3f);
    [SerializeField]
    private float _AI_PatrolTimer = 2f;
    [SerializeField]
    private float _AI_AttackTimer = 0.5f;
    [SerializeField]
    private float _AI_AfterAttackTimer = 1f;
    [SerializeField]
    private float _AI_StunTimer = 3f;

    [Header("Drop Settings")]
    [Tooltip("Percent chance to drop a collectible on death")]
    [SerializeField]
    private int _dropRate = 25;

    public int AI_MaxHealth { get { return _AI_MaxHealth; } }
    public float AI_PatrollingSpeed { get { return _AI_PatrollingSpeed; } }
    public float AI_ChaseSpeed { get { return _AI_ChaseSpeed; } }
    public float AI_StrafeSpeed { get { return _AI_StrafeSpeed; } }
    public float AI_GoToSpeed { get { return _AI_GoToSpeed; } }
    public float AI_RangeFromTarget { get { return _AI_RangeFromTarget; } }
    public float AI_RangeFromMouse { get { return _AI_RangeFromMouse; } }
    public Vector2 AI_IdleTimer { get { return _AI_IdleTimer; } }
    public float AI_PatrolTimer { get { return _AI_PatrolTimer; } }
    public float AI_AttackTimer { get { return _AI_AttackTimer; } }
    public float AI_AfterAttackTimer { get { return _AI_AfterAttackTimer; } }
    public float AI_StunTimer { get { return _AI_StunTimer; } }
    public int dropRate { get { return _dropRate; } }
}
