/*
 * Drives a 2D unit through a state machine (idle, patrolling, chasing, attacking, after-attack,
 * stunned, go-to-position override) on a Rigidbody2D. Each physics step, StartRaycast casts rays
 * toward the focused target or override point, which can start a chase, pick a side point to steer
 * around obstacles, or move a blocking unit to the front of the target list; FixedUpdate then sets
 * velocity by state and flips the sprite. Timed states advance through ChangeStateTimer coroutines
 * that call SwitchState, and every ChangeTo method first stops the stored coroutine so only one
 * state timer runs. Units keep paired target and targeted-by lists, which OnDeath unwinds before
 * OnReset hands the unit back to a pool on AI_Manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

[RequireComponent(typeof(Rigidbody2D))]
public class SCP_AI_Base : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Fetched in Start; FixedUpdate writes velocity through it every step.
    /// </summary>
    private Rigidbody2D AI_RB;
    [Header("Basic and Manager Settings")]
    public SCO_AI_Stats AI_Stats;
    /// <summary>
    /// Provides the damage counter, corpse, death particle, collectible and unit pools, plus the
    /// minion controller used for selection and removal.
    /// </summary>
    public SCP_AI_Manager AI_Manager;
    public SCP_EnemySpawner mySpawner;
    /// <summary>
    /// When true, OnReset pushes this unit into the pool matching its alliance and type; when false
    /// it is only deactivated.
    /// </summary>
    [SerializeField] private bool pushBackToPool = true;
    /// <summary>
    /// Compared with a damager's alliance in OnTriggerEnter2D, and decides corpse drops, which pool
    /// is used and whether clicks select the unit.
    /// </summary>
    [SerializeField] private AI_Faction _AI_Alliance = AI_Faction.faction_Enemy;
    public AI_Types AI_Type { get => _AI_Type; }
    public AI_Faction AI_Alliance { get => _AI_Alliance; }

    [Header("State Settings")]
    public AI_States AI_currentState;

    private Coroutine currentCoroutine;
    private AI_States AI_previousState;
    [SerializeField] protected AI_Types _AI_Type;
    /// <summary>
    /// Index 0 is the current focus: chasing, attack range, facing and every raycast comparison
    /// read allTargets[0], and ChangeFocus reorders the list by inserting at 0.
    /// </summary>
    [SerializeField] protected List<Transform> allTargets = new();
    /// <summary>
    /// Units that hold this one in their allTargets; OnDeath calls RemoveTarget on each so none
    /// keeps pointing at a pooled object.
    /// </summary>
    public List<SCP_AI_Base> targetedBy = new();
    /// <summary>
    /// Only its direction matters, since FixedUpdate normalizes it before scaling by patrolling
    /// speed.
    /// </summary>
    private Vector2 AI_CurrentPatrolVelocity;

    [Header("Raycast Settings")]
    [SerializeField] private Transform AI_RC_Pivot;
    [SerializeField] private Transform AI_RC_Middle;
    /// <summary>
    /// Its radius is used as the length of every ray.
    /// </summary>
    [SerializeField] private CircleCollider2D AI_Trigger;
    [Space(10)]
    [SerializeField] private LayerMask AI_RC_InitialLayerMask;
    [SerializeField] private LayerMask AI_RC_ChasingLayerMask;

    [Space(20)]
    [SerializeField] private Transform AI_RC_Left;
    /// <summary>
    /// When AI_goTowards is set to one of these points, chasing and override movement head to it at
    /// strafe speed instead of straight to the goal.
    /// </summary>
    [SerializeField] private Transform AI_GoTo_Left;

    [Space(10)]
    [SerializeField] private Transform AI_RC_Right;
    [SerializeField] private Transform AI_GoTo_Right;

    LayerMask currentLayerMask;
    /// <summary>
    /// A side ray hit on this layer that is not the current focus becomes the new focus.
    /// </summary>
    [SerializeField] private int changeFocusLayer;

    /// <summary>
    /// Null means move straight at the target or override point.
    /// </summary>
    Transform AI_goTowards;

    /// <summary>
    /// Stored with z forced to 0 in GoToOverride so distance checks ignore depth.
    /// </summary>
    private Vector3 position_GoToOverride;

    [Header("Direction Settings")]
    [SerializeField] private Transform AI_Sprite;
    protected bool isFacingRight = true;
    /// <summary>
    /// Applied as the sprite's local scale, with x negated when facing left.
    /// </summary>
    [SerializeField] private Vector3 AI_Size = Vector3.one;

    [Header("Stats")]
    public int currentHealth;
    [Space(10)]
    public int atkBuff = 0;
    /// <summary>
    /// Subtracted from incoming damage in OnDamage, with the result clamped at 0.
    /// </summary>
    public int atkDebuff = 0;
    /// <summary>
    /// Gates the after-attack to chasing step in SwitchState; ResetCanAttack sets it back and
    /// restarts the timer.
    /// </summary>
    protected bool canAttack = true;
    /// <summary>
    /// Multiplies chase, strafe and go-to speeds; patrolling speed is not scaled by it.
    /// </summary>
    public float spdMult = 1f;

    /// <summary>
    /// Number of flash cycles per hit; each cycle lasts flashDuration, half on the flash material
    /// and half on the default.
    /// </summary>
    [SerializeField] private int flashAmount = 2;
    [SerializeField] private float flashDuration = 0.1f;

    [Header("Damage Counter Settings")]
    [SerializeField] private Vector3 damageCounterPosition = new Vector3(0, 1, 0);
    [SerializeField] private Color32 damageCounterColor = new Color32(255, 255, 255, 255);
    [SerializeField] private Color32 healCounterColor = new Color32(255, 255, 255, 255);

    [Space(10)]
    [SerializeField] private SCP_Collectibles_Map droppedMap;

    [Header("Particle Settings")]
    [SerializeField] private ParticleSystem auraParticles;
    [SerializeField] private ParticleSystem healParticles;
    [SerializeField] private ParticleSystem hitParticles;
    [SerializeField] private GameObject stunSprite;
    [Space(10)]
    [SerializeField] private ParticleSystem spawnParticles;

    [Space(10)]
    [SerializeField] private SCP_HealthBar healthBar;

    [Space(10)]
    public ParticleSystem buffEffect;
    [Space(10)]
    public ParticleSystem selectionParticles;

    [Header("Damager Settings")]
    [SerializeField] protected SCP_Damager_Base currentDamager;

    [Header("Audio Settings")]
    [SerializeField] private SCP_Scene bossScene;
    [Space(10)]
    [SerializeField] protected AudioClip attackClip;
    [SerializeField] protected AudioClip healClip;

    [Header("Misc Settings")]
    [SerializeField] private GameObject selectedIcon;

    [Header("Flash Settings")]
    [SerializeField] private Material defaultMaterial;
    [SerializeField] private Material flashMaterial;
    /// <summary>
    /// Keeps a second OnFlash from starting while one is still swapping materials.
    /// </summary>
    private bool isFlashing = false;

    [Header("Animation Settings")]
    [SerializeField] private Animator animator;

    [Header("AI Counter Settings")]
    public SCP_AI_Counter AI_Counter;

    [Header("DEBUG ONLY")]
    public bool drawRaycast;
    public bool isSelected;

    /// <summary>
    /// Health is filled from the stats and the unit enters idle, which starts the first idle timer.
    /// </summary>
    protected virtual void Start()
    {
        AI_RB = GetComponent<Rigidbody2D>();
        currentHealth = AI_Stats.AI_MaxHealth;
        ChangeState(AI_States.state_Idle);
    }

    public void Spawn()
    {
        spawnParticles.Play();
    }

    /// <summary>
    /// Raycasting runs first so a chase or refocus it triggers already shapes this step's velocity
    /// and facing.
    /// </summary>
    private void FixedUpdate()
    {
        StartRaycast();
        switch (AI_currentState)
        {
            case AI_States.state_Idle:
            case AI_States.state_Attacking:
            case AI_States.state_AfterAttack:
            case AI_States.state_Stunned:
                // Stationary states hold the body still every step, overriding any push from
                // collisions.
                AI_RB.velocity = Vector2.zero;
                break;
            case AI_States.state_Patrolling:
                AI_RB.velocity = AI_CurrentPatrolVelocity.normalized * AI_Stats.AI_PatrollingSpeed;
                break;
            case AI_States.state_Chasing:
                // Losing all targets while chasing drops back to idle and its timer.
                if (allTargets.Count == 0)
                {
                    ChangeState(AI_States.state_Idle);
                    break;
                }
                // Inside attack range SwitchState moves Chasing to Attacking; for example, with
                // AI_RangeFromTarget 1.5 and a distance of 1.2 the unit stops and attacks.
                if ((transform.position - allTargets[0].position).magnitude < AI_Stats.AI_RangeFromTarget)
                {
                    SwitchState();
                }
                else if (AI_goTowards)
                {
                    AI_RB.velocity = (AI_goTowards.position - transform.position).normalized * AI_Stats.AI_StrafeSpeed * spdMult;
                }
                else
                {
                    AI_RB.velocity = (allTargets[0].position - transform.position).normalized * AI_Stats.AI_ChaseSpeed * spdMult;
                }
                break;
            case AI_States.state_GoToPositionOverride:
                // Arrival is within AI_RangeFromMouse of the point; once inside, the unit goes
                // idle and stops.
                if ((position_GoToOverride - transform.position).magnitude > AI_Stats.AI_RangeFromMouse)
                {
                    if (AI_goTowards)
                    {
                        AI_RB.velocity = (AI_goTowards.position - transform.position).normalized * AI_Stats.AI_StrafeSpeed * spdMult;
                    }
                    else
                    {
                        AI_RB.velocity = (position_GoToOverride - transform.position).normalized * AI_Stats.AI_GoToSpeed * spdMult;
                    }
                }
                else
                {
                    ChangeState(AI_States.state_Idle);
                    AI_RB.velocity = Vector2.zero;
                }
                break;
        }
        // Facing follows the override point, own velocity in idle or patrol, or the focus in
        // combat states; equal x keeps the old facing except in combat, where it turns left.
        switch (AI_currentState)
        {
            case AI_States.state_GoToPositionOverride:
                if (position_GoToOverride.x - transform.position.x > 0)
                {
                    isFacingRight = true;
                }
                else if (position_GoToOverride.x - transform.position.x < 0)
                {
                    isFacingRight = false;
                }
                break;
            case AI_States.state_Idle:
            case AI_States.state_Patrolling:
                if (AI_RB.velocity.x > 0)
                {
                    isFacingRight = true;
                }
                else if (AI_RB.velocity.x < 0)
                {
                    isFacingRight = false;
                }
                break;
            case AI_States.state_Chasing:
            case AI_States.state_Attacking:
            case AI_States.state_AfterAttack:
                if (allTargets.Count > 0)
                {
                    if (allTargets[0].position.x - transform.position.x > 0)
                    {
                        isFacingRight = true;
                    }
                    else
                    {
                        isFacingRight = false;
                    }
                }
                break;
        }
        // Flipping uses negative x scale on the sprite only, so the body and ray transforms are
        // not mirrored.
        if (isFacingRight)
        {
            AI_Sprite.transform.localScale = AI_Size;
        }
        else
        {
            AI_Sprite.transform.localScale = new Vector3(-AI_Size.x, AI_Size.y, AI_Size.z);
        }
    }

    /// <summary>
    /// Does nothing unless there is a target or an override; otherwise it aims, casts and may
    /// change state, steering point or focus.
    /// </summary>
    private void StartRaycast()
    {
        if (allTargets.Count > 0 || AI_currentState == AI_States.state_GoToPositionOverride)
        {
            if (AI_currentState == AI_States.state_GoToPositionOverride)
            {
                AI_RC_Pivot.right = position_GoToOverride - AI_RC_Pivot.position;
            }
            else if (allTargets.Count > 0)
            {
                AI_RC_Pivot.right = allTargets[0].position - AI_RC_Pivot.position;
            }

            // The mask is picked from the state at this point, before any chase change made later
            // in the same call.
            if (AI_currentState == AI_States.state_Idle || AI_currentState == AI_States.state_Patrolling)
            {
                currentLayerMask = AI_RC_InitialLayerMask;
            }
            else
            {
                currentLayerMask = AI_RC_ChasingLayerMask;
            }
            // Both side rays always run; their hits drive steering and refocusing below.
            RaycastHit2D hitLeft = Physics2D.Raycast(AI_RC_Left.position, AI_RC_Left.right, AI_Trigger.radius, currentLayerMask);
            RaycastHit2D hitRight = Physics2D.Raycast(AI_RC_Right.position, AI_RC_Right.right, AI_Trigger.radius, currentLayerMask);
            if (AI_currentState == AI_States.state_Idle || AI_currentState == AI_States.state_Patrolling)
            {
                // Only idle or patrolling units cast the middle ray, and any hit on the initial
                // mask starts a chase.
                RaycastHit2D hitMiddle = Physics2D.Raycast(AI_RC_Middle.position, AI_RC_Middle.right, AI_Trigger.radius, currentLayerMask);
                if (hitMiddle) ChangeState(AI_States.state_Chasing);

                if (drawRaycast)
                {
                    Debug.DrawRay(AI_RC_Middle.position, AI_RC_Middle.right * AI_Trigger.radius, Color.red);
                    if (hitMiddle)
                    {
                        Debug.DrawRay(AI_RC_Middle.position, AI_RC_Middle.right * hitMiddle.distance, Color.green);
                    }
                }
            }
            if (drawRaycast)
            {
                Debug.DrawRay(AI_RC_Left.position, AI_RC_Left.right * AI_Trigger.radius, Color.red);
                Debug.DrawRay(AI_RC_Right.position, AI_RC_Right.right * AI_Trigger.radius, Color.red);

                if (hitLeft.collider) Debug.DrawRay(AI_RC_Left.position, AI_RC_Left.right * hitLeft.distance, Color.green);
                if (hitRight.collider) Debug.DrawRay(AI_RC_Right.position, AI_RC_Right.right * hitRight.distance, Color.green);
            }

            // A side ray landing on the focus collider also starts a chase from idle or patrol.
            if (allTargets.Count > 0)
            {
                if (hitLeft.collider == allTargets[0].GetComponent<Collider2D>() || hitRight.collider == allTargets[0].GetComponent<Collider2D>())
                {
                    if (AI_currentState == AI_States.state_Idle || AI_currentState == AI_States.state_Patrolling) ChangeState(AI_States.state_Chasing);
                }
            }

            // When one side hits the focus and the other hits something else, the side with the
            // other hit is chosen; both on the focus clears steering.
            if (AI_currentState == AI_States.state_Chasing && allTargets.Count > 0) // running towards the enemy while in range
            {
                if (hitLeft.collider && hitRight.collider)
                {
                    if (hitLeft.collider != allTargets[0].GetComponent<Collider2D>() && hitRight.collider == allTargets[0].GetComponent<Collider2D>())
                    {
                        AI_goTowards = AI_GoTo_Left;
                    }
                    else if (hitLeft.collider == allTargets[0].GetComponent<Collider2D>() && hitRight.collider != allTargets[0].GetComponent<Collider2D>())
                    {
                        AI_goTowards = AI_GoTo_Right;
                    }
                    else if (hitLeft.collider != allTargets[0].GetComponent<Collider2D>() && hitRight.collider != allTargets[0].GetComponent<Collider2D>())
                    {
                        // Both sides blocked by other colliders: steer toward the side hit nearer,
                        // e.g. left 2.0 and right 0.8 picks the right point; equal distances keep
                        // the last choice.
                        if (hitLeft.distance > hitRight.distance)
                        {
                            AI_goTowards = AI_GoTo_Right;
                        }
                        else if (hitLeft.distance < hitRight.distance)
                        {
                            AI_goTowards = AI_GoTo_Left;
                        }
                    }
                    else
                    {
                        AI_goTowards = null;
                    }
                }
                else if (hitLeft.collider && hitLeft.collider != allTargets[0].GetComponent<Collider2D>())
                {
                    AI_goTowards = AI_GoTo_Left;
                }
                else if (hitRight.collider && hitRight.collider != allTargets[0].GetComponent<Collider2D>())
                {
                    AI_goTowards = AI_GoTo_Right;
                }
                else
                {
                    AI_goTowards = null;
                }
            }
            else if (AI_currentState == AI_States.state_GoToPositionOverride)
            {
                // Override steering uses the same distance rule without checking any target; a
                // single blocked side picks that side's point.
                if (hitLeft.collider && hitRight.collider)
                {
                    if (hitLeft.distance > hitRight.distance)
                    {
                        AI_goTowards = AI_GoTo_Right;
                    }
                    else if (hitLeft.distance < hitRight.distance)
                    {
                        AI_goTowards = AI_GoTo_Left;
                    }
                }
                else if (hitLeft.collider)
                {
                    AI_goTowards = AI_GoTo_Left;
                }
                else if (hitRight.collider)
                {
                    AI_goTowards = AI_GoTo_Right;
                }
                else
                {
                    AI_goTowards = null;
                }
            }

            // Refocusing is checked after steering, so the new focus is used from the next step.
            if (allTargets.Count > 0)
            {
                if (hitLeft.collider && hitRight.collider)
                {
                    // Both rays hit the same collider, so it is the only candidate for a new
                    // focus.
                    if (hitLeft.collider == hitRight.collider) // hit both on sides
                    {
                        if (hitLeft.collider.gameObject.layer == changeFocusLayer && hitLeft.collider != allTargets[0].GetComponent<Collider2D>())
                        {
                            ChangeFocus(hitLeft.transform);
                        }
                    }
                    else
                    {
                        // Different colliders: only the nearer hit can become the focus, and ties
                        // change nothing.
                        if (hitLeft.collider.gameObject.layer == changeFocusLayer && hitLeft.collider != allTargets[0].GetComponent<Collider2D>() && hitLeft.distance < hitRight.distance)
                        {
                            ChangeFocus(hitLeft.transform);
                        }
                        else if (hitRight.collider.gameObject.layer == changeFocusLayer && hitRight.collider != allTargets[0].GetComponent<Collider2D>() && hitRight.distance < hitLeft.distance)
                        {
                            ChangeFocus(hitRight.transform);
                        }
                    }
                }
                else
                {
                    // At most one ray hit here, so at most one ChangeFocus runs.
                    if (hitLeft.collider && hitLeft.transform.gameObject.layer == changeFocusLayer && hitLeft.collider != allTargets[0].GetComponent<Collider2D>())
                    {
                        ChangeFocus(hitLeft.transform);
                    }
                    if (hitRight.collider && hitRight.transform.gameObject.layer == changeFocusLayer && hitRight.collider != allTargets[0].GetComponent<Collider2D>())
                    {
                        ChangeFocus(hitRight.transform);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves newTarget to index 0; if it was not in the list it is still inserted, growing the
    /// list, while an empty list is left unchanged.
    /// </summary>
    private void ChangeFocus(Transform newTarget)
    {
        if (allTargets.Count > 0)
        {
            allTargets.Remove(newTarget);
            allTargets.Insert(0, newTarget);
        }
    }

    /// <summary>
    /// A stunned unit stores the point but stays stunned; the override starts only on a later call.
    /// </summary>
    public void GoToOverride(Vector3 newPosition)
    {
        position_GoToOverride = new Vector3(newPosition.x, newPosition.y, 0);
        if (AI_currentState != AI_States.state_Stunned)
        {
            ChangeState(AI_States.state_GoToPositionOverride);
        }
    }

    /// <summary>
    /// Ends a commanded move at once, starting a new idle timer and stopping the body.
    /// </summary>
    public void EndOverride()
    {
        ChangeState(AI_States.state_Idle);
        AI_RB.velocity = Vector2.zero;
    }

    /// <summary>
    /// Called when a state timer ends or attack range is reached: idle and patrol alternate, chase
    /// goes to attack, attack to after-attack, after-attack back to chase only if canAttack.
    /// Stunned and override have no case, so a timer ending there does nothing.
    /// </summary>
    private void SwitchState()
    {
        switch (AI_currentState)
        {
            case AI_States.state_Patrolling:
                ChangeState(AI_States.state_Idle);
                break;
            case AI_States.state_Idle:
                ChangeState(AI_States.state_Patrolling);
                break;
            case AI_States.state_Chasing:
                ChangeState(AI_States.state_Attacking);
                break;
            case AI_States.state_Attacking:
                ChangeState(AI_States.state_AfterAttack);
                break;
            case AI_States.state_AfterAttack:
                // If canAttack is false the unit stays in after-attack until ResetCanAttack
                // restarts the timer.
                if (canAttack) ChangeState(AI_States.state_Chasing);
                break;
        }
    }

    /// <summary>
    /// Sets the animator flags and starts an idle timer whose length is drawn from AI_IdleTimer;
    /// for example (2, 5) waits between 2 and 5 seconds before patrolling.
    /// </summary>
    void ChangeToIdle()
    {
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        if (animator)
        {
            animator.SetBool("isIdle", true);
            animator.SetBool("isAttacking", false);
            animator.SetBool("isWalking", false);
        }

        AI_currentState = AI_States.state_Idle;
        // Unity cannot start a coroutine on an inactive object, so idle entered on an inactive
        // unit has no timer.
        if (gameObject.activeInHierarchy)
        {
            currentCoroutine = StartCoroutine(ChangeStateTimer(Random.Range(AI_Stats.AI_IdleTimer.x, AI_Stats.AI_IdleTimer.y)));
        }
    }

    /// <summary>
    /// A new random direction is chosen on entry, then AI_PatrolTimer later SwitchState returns to
    /// idle.
    /// </summary>
    void ChangeToPatrolling()
    {
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        if (animator)
        {
            animator.SetBool("isIdle", false);
            animator.SetBool("isAttacking", false);
            animator.SetBool("isWalking", true);
        }

        UpdatePatrolDirection();
        AI_currentState = AI_States.state_Patrolling;
        currentCoroutine = StartCoroutine(ChangeStateTimer(AI_Stats.AI_PatrolTimer));
    }

    /// <summary>
    /// Chasing has no timer; it ends through the range check or an empty target list in
    /// FixedUpdate.
    /// </summary>
    void ChangeToChasing()
    {
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        if (animator)
        {
            animator.SetBool("isIdle", false);
            animator.SetBool("isAttacking", false);
            animator.SetBool("isWalking", true);
        }

        AI_currentState = AI_States.state_Chasing;
    }

    /// <summary>
    /// After AI_AttackTimer the unit moves to after-attack, which performs the attack.
    /// </summary>
    void ChangeToAttacking()
    {
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        if (animator)
        {
            animator.SetBool("isIdle", false);
            animator.SetBool("isAttacking", true);
            animator.SetBool("isWalking", false);
        }

        AI_currentState = AI_States.state_Attacking;
        currentCoroutine = StartCoroutine(ChangeStateTimer(AI_Stats.AI_AttackTimer));
    }

    /// <summary>
    /// Attack runs once on entry, then AI_AfterAttackTimer later SwitchState may resume chasing.
    /// </summary>
    void ChangeToAfterAttack()
    {
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        if (animator)
        {
            animator.SetBool("isIdle", true);
            animator.SetBool("isAttacking", false);
            animator.SetBool("isWalking", false);
        }

        AI_currentState = AI_States.state_AfterAttack;
        Attack();
        currentCoroutine = StartCoroutine(ChangeStateTimer(AI_Stats.AI_AfterAttackTimer));
    }

    /// <summary>
    /// No timer is started here; ReturnState in Stun ends the stun.
    /// </summary>
    void ChangeToStun()
    {
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        if (animator)
        {
            animator.SetBool("isIdle", true);
            animator.SetBool("isAttacking", false);
            animator.SetBool("isWalking", false);
        }

        AI_currentState = AI_States.state_Stunned;
    }

    /// <summary>
    /// No timer: the override ends on arrival in FixedUpdate or through EndOverride.
    /// </summary>
    void ChangeToOverride()
    {
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);

        if (animator)
        {
            animator.SetBool("isIdle", false);
            animator.SetBool("isAttacking", false);
            animator.SetBool("isWalking", true);
        }

        AI_currentState = AI_States.state_GoToPositionOverride;
    }

    /// <summary>
    /// Single entry point for state changes; each branch cancels the running state timer before
    /// switching.
    /// </summary>
    public void ChangeState(AI_States newState)
    {
        switch (newState)
        {
            case AI_States.state_Idle:
                ChangeToIdle();
                break;
            case AI_States.state_Patrolling:
                ChangeToPatrolling();
                break;
            case AI_States.state_Chasing:
                ChangeToChasing();
                break;
            case AI_States.state_Attacking:
                ChangeToAttacking();
                break;
            case AI_States.state_AfterAttack:
                ChangeToAfterAttack();
                break;
            case AI_States.state_Stunned:
                ChangeToStun();
                break;
            case AI_States.state_GoToPositionOverride:
                ChangeToOverride();
                break;
        }
    }

    /// <summary>
    /// Waits then advances the state machine; callers store it in currentCoroutine so a later state
    /// change can cancel it.
    /// </summary>
    IEnumerator ChangeStateTimer(float waitTime = 0f)
    {
        yield return new WaitForSeconds(waitTime);
        SwitchState();
    }

    //targets and targeted by
    public void AddTarget(Transform newTarget) // ai add itself into target's targetsList
    {
        // Duplicates and inactive transforms are ignored, so each target appears at most once.
        if (allTargets.Contains(newTarget)) return;
        if (newTarget.gameObject.activeInHierarchy) allTargets.Add(newTarget);
    }

    public void RemoveTarget(Transform newTarget) // tell ai to remove from target's targetsList
    {
        allTargets.Remove(newTarget);
    }

    public void AddTargetedBy(SCP_AI_Base newTarget) // target add the ai onto its own list
    {
        if (targetedBy.Contains(newTarget)) return;
        if (newTarget.gameObject.activeInHierarchy) targetedBy.Add(newTarget);
    }

    public void RemoveTargetedBy(SCP_AI_Base newTarget) // ai tell target to remove itself
    {
        targetedBy.Remove(newTarget);
    }

    /// <summary>
    /// Bumping into anything while patrolling picks a new random direction.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (AI_currentState == AI_States.state_Patrolling)
        {
            UpdatePatrolDirection();
        }
    }

    /// <summary>
    /// Each component is drawn from -1 to 1, so any heading is possible.
    /// </summary>
    public void UpdatePatrolDirection()
    {
        AI_CurrentPatrolVelocity = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    }

    /// <summary>
    /// A damager from another alliance touching this unit while it chases moves that damager's
    /// owner to the front of the target list.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        SCP_Damager_Base anotherDamager = collision.GetComponent<SCP_Damager_Base>();
        if (anotherDamager)
        {
            if (anotherDamager.damagerAlliance != AI_Alliance)
            {
                if (AI_currentState == AI_States.state_Chasing) // if already chasing, change focus towards whatever was just hit
                {
                    ChangeFocus(collision.GetComponent<SCP_Damager_Base>().owner.transform);
                }
            }
        }
    }

    /// <summary>
    /// Empty hook called on entering after-attack.
    /// </summary>
    protected virtual void Attack()
    {

    }

    /// <summary>
    /// Subtracts atkDebuff and clamps at 0, e.g. 10 damage with debuff 3 deals 7 and 2 with debuff
    /// 5 deals 0. Reaching 0 health runs OnDeath, which deactivates the unit, yet the counter and
    /// hit particles below still play.
    /// </summary>
    public void OnDamage(int damage)
    {
        int actualDamage = damage - atkDebuff;
        if (actualDamage < 0) actualDamage = 0;

        currentHealth -= actualDamage;

        if (healthBar)
        {
            ShowHealthBar();
        }

        if (currentHealth <= 0)
        {
            OnDeath();
        }
        else if (!isFlashing && gameObject.activeInHierarchy)
        {
            StartCoroutine(OnFlash());
        }

        // The pulled counter is recolored and shows the dealt amount with a minus sign above the
        // unit.
        SCP_DamageCounter damageCounter = AI_Manager.damageCounterPool.Pull();
        damageCounter.GetComponent<TextMeshProUGUI>().color = damageCounterColor;
        damageCounter.gameObject.SetActive(true);
        damageCounter.OnDamage('-', actualDamage, transform.position + damageCounterPosition, damageCounterColor);

        // Hit particles face 0 degrees when the unit faces left and 180 when it faces right.
        if (!isFacingRight) hitParticles.transform.eulerAngles = new Vector3(0, 0);
        else hitParticles.transform.eulerAngles = new Vector3(0, 180);
        hitParticles.Play();
    }

    /// <summary>
    /// Total time is flashAmount times flashDuration, e.g. 2 cycles of 0.1 seconds last 0.2
    /// seconds.
    /// </summary>
    IEnumerator OnFlash()
    {
        isFlashing = true;
        for (int cFlash = flashAmount; cFlash > 0; cFlash--)
        {
            AI_Sprite.GetComponent<SpriteRenderer>().material = flashMaterial;
            yield return new WaitForSeconds(flashDuration / 2);
            AI_Sprite.GetComponent<SpriteRenderer>().material = defaultMaterial;
            yield return new WaitForSeconds(flashDuration / 2);
        }
        isFlashing = false;
    }

    /// <summary>
    /// Health is capped at max, but the counter shows the full healAmount; healing 5 at 8 of 10
    /// shows +5 while only 2 is gained.
    /// </summary>
    public void OnHeal(int healAmount)
    {
        currentHealth += healAmount;

        if (currentHealth > AI_Stats.AI_MaxHealth) currentHealth = AI_Stats.AI_MaxHealth;

        SCP_DamageCounter damageCounter = AI_Manager.damageCounterPool.Pull();
        damageCounter.GetComponent<TextMeshProUGUI>().color = healCounterColor;
        damageCounter.gameObject.SetActive(true);
        damageCounter.OnDamage('+', healAmount, transform.position + damageCounterPosition, healCounterColor);

        healParticles.Play();
    }

    /// <summary>
    /// Restarts the after-attack timer so SwitchState runs again with canAttack true, replacing
    /// whatever timer was running.
    /// </summary>
    public void ResetCanAttack()
    {
        canAttack = true;
        if (gameObject.activeInHierarchy)
        {
            if (currentCoroutine != null) StopCoroutine(currentCoroutine);
            currentCoroutine = StartCoroutine(ChangeStateTimer(AI_Stats.AI_AfterAttackTimer));
        }
    }

    /// <summary>
    /// ReturnState is not stored in currentCoroutine, so state changes during the stun do not
    /// cancel it; after AI_StunTimer the unit always returns to idle.
    /// </summary>
    public void Stun()
    {
        AI_previousState = AI_currentState;
        ChangeState(AI_States.state_Stunned);
        stunSprite.SetActive(true);
        StartCoroutine(ReturnState());
    }

    IEnumerator ReturnState()
    {
        yield return new WaitForSeconds(AI_Stats.AI_StunTimer);
        ChangeState(AI_States.state_Idle);
        stunSprite.SetActive(false);
    }

    /// <summary>
    /// Stops all coroutines first so no pending timer or stun return fires on a pooled unit,
    /// unlinks targets in both directions, drops a corpse and loot for enemies, notifies spawner,
    /// boss scene and counter, then resets.
    /// </summary>
    public virtual void OnDeath()
    {
        StopAllCoroutines();
        // Each call edits the other unit's targetedBy, not this list, so the loop stays valid.
        foreach (Transform target in allTargets)
        {
            if (target.GetComponent<SCP_AI_Base>()) // if current target is of SCP_AI_Base type
            {
                target.GetComponent<SCP_AI_Base>().RemoveTargetedBy(this); // remove it from list in targeted ai
            }
        }

        // RemoveTarget edits the other unit's allTargets, leaving this targetedBy intact during
        // the loop.
        foreach (SCP_AI_Base target in targetedBy)
        {
            target.RemoveTarget(transform);
        }

        switch (AI_Alliance)
        {
            case AI_Faction.faction_Friendly:
                break;
            case AI_Faction.faction_Enemy:
                SCP_Corpse corpse = AI_Manager.corpseManager.Pull();

                corpse.corpseType = AI_Type;
                corpse.ChangeSprite();
                corpse.transform.position = transform.position;
                corpse.gameObject.SetActive(true);
                corpse.StartCountdown();

                SpawnCollectible();
                break;
        }

        if (mySpawner) mySpawner.DecreaseAmount(this);

        ParticleSystem deathParticles = AI_Manager.deathParticlesPool.Pull();
        // Death particles play 2 units above the unit.
        deathParticles.transform.position = new Vector3(transform.position.x, transform.position.y + 2f, 0);
        deathParticles.Play();

        if (bossScene)
        {
            bossScene.bossDefeated = true;
            bossScene.PlayAudio();
        }

        if (AI_Counter)
        {
            AI_Counter.IncreaseCounter();
        }

        OnReset();
    }

    /// <summary>
    /// Clears links and stats and enters idle while still active, then returns the unit to its pool
    /// and hides visuals; deactivating last also stops any coroutine idle just started.
    /// </summary>
    void OnReset()
    {
        allTargets.Clear();
        targetedBy.Clear();
        ResetStats();
        ChangeState(AI_States.state_Idle);

        if (pushBackToPool)
        {
            switch (AI_Alliance)
            {
                case AI_Faction.faction_Friendly:
                    switch (AI_Type)
                    {
                        case AI_Types.type_Spear:
                            AI_Manager.minionSpearPool.Push(this);
                            break;
                        case AI_Types.type_Blowdart:
                            AI_Manager.minionBlowDartPool.Push(this);
                            break;
                        case AI_Types.type_Healer:
                            AI_Manager.minionHealerPool.Push(this);
                            break;
                        case AI_Types.type_FishHook:
                            AI_Manager.minionFishHookPool.Push(this);
                            break;
                    }
                    // Friendly units are also removed from the minion controller, which then
                    // rechecks its minions.
                    AI_Manager.minionController.RemoveMinion(this);
                    AI_Manager.minionController.CheckMinions();
                    break;
                case AI_Faction.faction_Enemy:
                    switch (AI_Type)
                    {
                        case AI_Types.type_Spear:
                            AI_Manager.enemySpearPool.Push(this);
                            break;
                        case AI_Types.type_Blowdart:
                            AI_Manager.enemyBlowDartPool.Push(this);
                            break;
                        case AI_Types.type_Healer:
                            AI_Manager.enemyHealerPool.Push(this);
                            break;
                        case AI_Types.type_FishHook:
                            AI_Manager.enemyFishHookPool.Push(this);
                            break;
                    }

                    break;
            }
        }

        if (currentDamager)
        {
            currentDamager.Disable();
        }
        AI_Sprite.GetComponent<SpriteRenderer>().material = defaultMaterial;

        // The spawner link is dropped so a pooled unit does not notify an old spawner on its next
        // death.
        mySpawner = null;

        if (stunSprite) stunSprite.SetActive(false);

        if (healParticles) healParticles.Stop();

        if (healthBar) HideHealthBar();

        if (selectedIcon) selectedIcon.SetActive(false);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Restores full health and clears buffs, debuffs and the speed multiplier.
    /// </summary>
    public void ResetStats()
    {
        currentHealth = AI_Stats.AI_MaxHealth;
        atkBuff = 0;
        atkDebuff = 0;
        spdMult = 1f;
    }

    private void SpawnCollectible()
    {
        // Random.Range with ints excludes 100, giving 0 to 99, so a dropRate of 25 drops a
        // collectible 25% of the time.
        if (Random.Range(0, 100) < AI_Stats.dropRate)
        {
            Component collectible = AI_Manager.collectiblesPool.Pull();
            collectible.transform.position = transform.position;
            collectible.gameObject.SetActive(true);
        }

        // An assigned map is always moved to the body and shown, regardless of drop rate.
        if (droppedMap)
        {
            droppedMap.transform.position = transform.position;
            droppedMap.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Adds this unit to the controller's selection only once, then refreshes indicators.
    /// </summary>
    public void SelectMinion()
    {
        isSelected = true;
        selectedIcon.SetActive(true);
        if (!AI_Manager.minionController.selectedMinions.Contains(this))
        {
            AI_Manager.minionController.selectedMinions.Add(this);
        }
        AI_Manager.minionController.CheckIndicators();
    }

    /// <summary>
    /// Passing false leaves this unit in selectedMinions while still clearing its flag and icon.
    /// </summary>
    public void DeselectMinion(bool removeFromList = true)
    {
        isSelected = false;
        selectedIcon.SetActive(false);
        AI_Manager.minionController.CheckIndicators();
        if (removeFromList) AI_Manager.minionController.selectedMinions.Remove(this);
    }

    public void PlayAura()
    {
        if (auraParticles) auraParticles.Play();
    }

    /// <summary>
    /// Only left clicks on friendly units toggle selection; clicks on enemies are ignored.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            switch (AI_Alliance)
            {
                case AI_Faction.faction_Friendly:
                    if (isSelected)
                    {
                        DeselectMinion();
                    }
                    else
                    {
                        SelectMinion();
                    }
                    break;
            }
        }
    }

    public void HideHealthBar()
    {
        healthBar.gameObject.SetActive(false);
    }

    public void ShowHealthBar()
    {
        healthBar.gameObject.SetActive(true);
    }
}
