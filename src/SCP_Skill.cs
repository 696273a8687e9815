/*
 * Base player skill: a key press or a direct ActivateSkill call casts it, plays effects, then
 * starts a cooldown shown as a shrinking overlay fill. Skills flagged dependent don't start their
 * own cooldown; they ask the skill manager, which starts the cooldown on every dependent skill at
 * once, so using one locks out all of them. Subclasses override Start, Update and ActivateSkill
 * and call the base versions.
 */
using UnityEngine;
using UnityEngine.UI;

public class SCP_Skill : MonoBehaviour
{
    [Header("Skill Settings")]
    [SerializeField] protected SCP_SkillManager mySkillManager;
    [Space (10)]
    [SerializeField] KeyCode activationKey = KeyCode.Space;
    [Space (10)]
    [SerializeField] private bool activated = false;
    [SerializeField] private GameObject skillIcon;
    [SerializeField] private Image overlay;
    [SerializeField] private float cooldown = 30f;
    float currentTimer;
    protected bool isReady = true;

    [SerializeField] private bool _isDependent;

    public bool isDependent {get { return _isDependent; } }
    public bool isActivated {get { return activated; } }

    [SerializeField] private ParticleSystem particle_VFX;

    [Header("Audio Settings")]
    [SerializeField] private SCP_AudioManager audioManager;
    [SerializeField] private AudioClip clip;

    [Header("Camera Settings")]
    [SerializeField] private SCP_ScreenShake shake;
    [SerializeField] private float shakeDuration = 1f;
    [SerializeField] private float shakeIntensity = 0.5f;

    protected virtual void Start()
    {
        // Skills that aren't unlocked hide their icon and overlay until Activate is called.
        if(!activated)
        {
            skillIcon.SetActive(false);
            overlay.gameObject.SetActive(false);
        }
    }

    protected virtual void Update()
    {
        if(Input.GetKeyDown(activationKey) && isReady && activated)
        {
            ActivateSkill();
        }

        // The timer ticks only while not ready, and the fill falls from 1 to 0; for example, a
        // cooldown of 30 with 15 left gives 0.5.
        if(currentTimer > 0)
        {
            if(!isReady)
            {
                currentTimer -= Time.deltaTime;
                overlay.fillAmount = currentTimer / cooldown;
            }
            else
            {
                return;
            }
        }
        else if (currentTimer <= 0 && !isReady)
        {
            // Once the timer reaches zero, readiness comes back and the overlay is cleared.
            Deactivate();
        }
    }

    public virtual void ActivateSkill()
    {
        // Both guards stop a UI click from recasting during the cooldown.
        if (currentTimer > 0f) return;
        if(!isReady) return;
        mySkillManager.playerPosition.Cast();
        particle_VFX.Play();
        isReady = false;
        shake.OnShake(shakeDuration, shakeIntensity);
        if(clip)
            audioManager.PlayAudioOneShot(clip);
        if(isDependent)
        {
            CallManager();
        }
        else
        {
            SetCooldown();
        }
    }

    void CallManager()
    {
       mySkillManager.ResetSkillCooldown();
    }

    public void SetCooldown()
    {
        isReady = false;
        currentTimer = cooldown;
    }

    public void Activate()
    {
        activated = true;
        skillIcon.SetActive(true);
        overlay.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        currentTimer = 0;
        overlay.fillAmount = 0;
        isReady = true;
    }
}
