/*
 * Resurrect skill: activation centres a trigger circle of skill_Radius on the player, plays
 * particles and a screen flash, and keeps the trigger enabled for collider_waitTime seconds. Any
 * collider that enters it with an SCP_Corpse component is handed to the minion manager, which
 * spawns a minion of that corpse's type at its position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class SCP_Skill_Resurrect : SCP_Skill
{
    [Header("Resurrect Skill Settings")]
    [SerializeField] CircleCollider2D circleCollider;
    [SerializeField] ParticleSystem particles;
    [SerializeField] float collider_waitTime = 0.5f;
    [Space(10)]
    [SerializeField] private float skill_Radius = 5f;

    [Space (10)]
    [SerializeField] private SCP_MinionManager minionController;
    [SerializeField] private SCP_ScreenFlash screenFlash;

    protected override void Start()
    {
        base.Start();
        if(!circleCollider)
        {
            circleCollider = GetComponent<CircleCollider2D>();
        }

        // Starts disabled so corpses are picked up only during the short window after activation.
        circleCollider.enabled = false;
    }

    public override void ActivateSkill()
    {
        if(!isReady)
            return;
        base.ActivateSkill();
        transform.position = mySkillManager.playerPosition.transform.position;
        circleCollider.radius = skill_Radius;
        circleCollider.enabled = true;
        particles.Play();
        StartCoroutine(TurnOffCollider());
        screenFlash.OnFlash(1);
    }

    IEnumerator TurnOffCollider()
    {
        yield return new WaitForSeconds(collider_waitTime);
        circleCollider.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision) 
    {
        if (collision.GetComponent<SCP_Corpse>())
        {
            // The corpse object itself is passed along with its type and position.
            minionController.Spawn(collision.gameObject, collision.GetComponent<SCP_Corpse>().corpseType, collision.transform.position);
        }
    }
}
