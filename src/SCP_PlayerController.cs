/*
 * Runs the player character. Unless a cast has locked input, Update reads input into a move vector
 * and facing, and FixedUpdate turns that vector into Rigidbody2D velocity, smoke and a repeating
 * sound. OnDamage and OnHeal change currentHealth against the stats asset's maximum, show pooled
 * floating numbers and update an indicator whose alpha grows with health lost. Reaching zero
 * health hands off to the game controller.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
[RequireComponent(typeof(Rigidbody2D))]
public class SCP_PlayerController : MonoBehaviour
{
    [Header("General Settings")]
    [SerializeField]
    SCP_GameController gameController;
    [SerializeField]
    private SCP_AudioManager audioManager;
    [SerializeField]
    private AudioClip myAudio;
    [Tooltip("Player scriptable object instance")]
    public SCO_PlayerControllerStats player_SCO;
    private Rigidbody2D player_RigidBody2D;
    /// <summary>
    /// Raw input direction from GetAxisRaw, not a speed. FixedUpdate normalizes it, so its length
    /// never changes how fast the body moves.
    /// </summary>
    private Vector2 player_moveSpeed;
    public SpriteRenderer player_Sprite;
    [SerializeField]
    private bool _isFacingRight = true;
    public bool isFacingRight
    {
        get { return _isFacingRight; }
    }
    [Header("Particles Settings")]
    [SerializeField]
    private ParticleSystem smokeParticles;

    [Header("Stat Settings")]
    public int currentHealth;
    [SerializeField]
    private float healthFlashDecSpeed = 5f;
    [Space(10)]
    [SerializeField]
    private Image healthFlash;

    [Space(10)]
    [SerializeField]
    private Image healthIndicator;
    [SerializeField]
    private ParticleSystem healParticles;

    [Header("Animation Settings")]
    [SerializeField]
    private Animator myAnimator;


    [Header("ScreenShake Settings")]
    [SerializeField]
    private SCP_ScreenShake screenShake;
    [SerializeField]
    private float shakeDuration;
    [SerializeField]
    private float shakeIntensity;


    [Header("Hit Effect Settings")]
    [SerializeField]
    private Material flashMaterial;
    [SerializeField]
    private Material defaultMaterial;
    [SerializeField]
    private int flashAmount = 2;
    [SerializeField]
    private float flashDuration = 0.1f;
    private bool isFlashing;
    [Space(10)]
    [SerializeField]
    private ParticleSystem hitParticles;

    /// <summary>
    /// Non-null while a PlayAudio coroutine runs; FixedUpdate starts another only after it clears.
    /// </summary>
    private Coroutine audioIsPlaying;
    [SerializeField]
    private Vector3 damageCounterPosition = new Vector3(0, 1, 0);
    [SerializeField]
    private Color damageCounterColor = Color.white;
    [SerializeField]
    private Color healCounterColor = Color.white;
    [Header("Damage Counter Settings")]
    [SerializeField]
    private SCP_DamageCounterPool damageCounterPool;

    private bool canMove = true;
    private void Start()
    {
        player_RigidBody2D = GetComponent<Rigidbody2D>();
        ResetStats();
    }
    public void ResetStats()
    {
        currentHealth = player_SCO.health;
        HealthUpdate();
    }
    private void FixedUpdate()
    {
        // Normalizing keeps diagonals at the same speed: input (1,1) becomes about (0.71,0.71)
        // before it is scaled by playerMoveSpeed.
        player_RigidBody2D.velocity = player_moveSpeed.normalized * player_SCO.playerMoveSpeed;
        if(player_moveSpeed != Vector2.zero)
        {
            if(!smokeParticles.isPlaying)
            {
                smokeParticles.Play();
            }
            if(audioIsPlaying == null)
            {
                audioIsPlaying = StartCoroutine(PlayAudio());
            }
        }
    }
    private System.Collections.IEnumerator PlayAudio()
    {
        audioManager.PlayAudioOneShot(myAudio);
        // Waiting the clip's full length makes the sound repeat back to back while moving, without
        // overlapping itself.
        yield return new WaitForSeconds(myAudio.length);
        audioIsPlaying = null;
    }
    private void Update()
    {
        if(canMove)
        {
            // A is checked first, so holding both A and D faces left; holding neither keeps the
            // last facing.
            if(Input.GetKey(KeyCode.A))
            {
                _isFacingRight = false;
            }
            else if(Input.GetKey(KeyCode.D))
            {
                _isFacingRight = true;
            }
            if(_isFacingRight == true)
            {
                player_Sprite.transform.localScale = new Vector3(1, 1, 1);
            }
            else
            {
                player_Sprite.transform.localScale = new Vector3(-1, 1, 1);
            }
            
            // This is skipped while canMove is false, so the vector stays at the zero that Cast
            // set until StopCast restores input.
            player_moveSpeed.x = Input.GetAxisRaw("Horizontal");
            player_moveSpeed.y = Input.GetAxisRaw("Vertical");

            if(player_moveSpeed != Vector2.zero)
            {
                myAnimator.SetBool("isMoving", true);
            }
            else
            {
                myAnimator.SetBool("isMoving", false);
            }
        }

        // OnDamage sets alpha to 1, and this fades it at healthFlashDecSpeed per second: at 5 it
        // clears in 0.2s.
        if (healthFlash.color.a > 0)
        {
            float alpha = healthFlash.color.a;
            alpha -= healthFlashDecSpeed * Time.deltaTime;
            healthFlash.color = new Color(healthFlash.color.r, healthFlash.color.g, healthFlash.color.b, alpha);
        }
    }
    public void OnDamage(int damage)
    {
        // Health has no lower clamp. The flash and indicator update before the death check, so a
        // killing blow still shows, while the counter, sprite flash and hit particles are skipped.
        currentHealth -= damage;

        healthFlash.color = new Color(healthFlash.color.r, healthFlash.color.g, healthFlash.color.b, 1f);

        HealthUpdate();
        screenShake.OnShake(shakeDuration, shakeIntensity);

        if (currentHealth <= 0)
        {
            OnDeath();
            return;
        }

        SCP_DamageCounter damageObj = damageCounterPool.Pull();
        damageObj.GetComponent<TextMeshProUGUI>().color = damageCounterColor;
        damageObj.gameObject.SetActive(true);
        damageObj.OnDamage('-', damage, transform.position + damageCounterPosition, damageCounterColor);


        // StartCoroutine cannot run on an inactive object, hence the hierarchy check. isFlashing
        // keeps two flashes from swapping materials at once.
        if (!isFlashing && gameObject.activeInHierarchy)
        {
            StartCoroutine(OnFlash());
        }
        
        if(isFacingRight)
        {
            hitParticles.transform.eulerAngles = new Vector3(0f,180f,0f);
        }
        else
        {
            hitParticles.transform.eulerAngles = new Vector3(0f,0f,0f);
        }
        hitParticles.Play();
    }
    /// <summary>
    /// Each of flashAmount cycles spends half of flashDuration on each material: with 2 and 0.1 the
    /// sprite blinks twice over 0.2s and ends on defaultMaterial.
    /// </summary>
    private System.Collections.IEnumerator OnFlash()
    {
        isFlashing = true;
        for (int cFlash = flashAmount; cFlash > 0; cFlash--)
        {
            player_Sprite.material = flashMaterial;
            yield return new WaitForSeconds(flashDuration / 2);
            player_Sprite.material = defaultMaterial;
            yield return new WaitForSeconds(flashDuration / 2);
        }
        isFlashing = false;
    }
    public void OnHeal(int healAmount)
    {
        currentHealth += healAmount;
        // Health is capped at the asset's maximum, but the counter shows the requested amount:
        // healing 30 at 90 of 100 shows +30 and adds 10.
        if(currentHealth > player_SCO.health)
        {
            currentHealth = player_SCO.health;
        }
        SCP_DamageCounter healObj = damageCounterPool.Pull();
        healObj.GetComponent<TextMeshProUGUI>().color = healCounterColor;
        healObj.gameObject.SetActive(true);
        healObj.OnDamage('+', healAmount, transform.position + damageCounterPosition, healCounterColor);

        healParticles.Play();
        HealthUpdate();
    }

    private void OnDeath()
    {
        gameController.MinusLife();
    }
    /// <summary>
    /// Clears velocity and the animation flags but not the move vector, so if input is still held
    /// the next FixedUpdate restores velocity.
    /// </summary>
    public void Stop()
    {
        player_RigidBody2D.velocity = Vector2.zero;
        myAnimator.SetBool("isMoving", false);
        myAnimator.SetBool("isCasting", false);
    }
    /// <summary>
    /// Locks input for 0.5s through StopCast. If the object is inactive, no coroutine starts and
    /// canMove stays false.
    /// </summary>
    public void Cast()
    {
        canMove = false;
        myAnimator.SetBool("isCasting", true);
        player_moveSpeed = Vector2.zero;
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(StopCast());
        }
    }
    private System.Collections.IEnumerator StopCast()
    {
        yield return new WaitForSeconds(0.5f);
        canMove = true;
        myAnimator.SetBool("isCasting", false);
    }
    private void HealthUpdate()
    {
        // Alpha is the fraction of health lost: with a maximum of 100 and 75 current it is 0.25.
        // The float cast avoids integer division, which gives 0 for any partial loss.
        healthIndicator.color = new Color(healthIndicator.color.r, healthIndicator.color.g, healthIndicator.color.b, (float)(player_SCO.health - currentHealth) / player_SCO.health);
    }
}
