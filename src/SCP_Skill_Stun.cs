/*
 * Stun skill: activation moves a trigger circle and its sprites to the player for waitTime
 * seconds, and each enemy-faction AI that enters the trigger is stunned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class SCP_Skill_Stun : SCP_Skill
{
    [Header("Stun Settings")]
    [SerializeField] SCP_PlayerController player;
    CircleCollider2D myCollider;
    [SerializeField] float waitTime = 0.5f;
    [SerializeField] GameObject mySprites;

    protected override void Start()
    {
        base.Start();

        // The collider isn't serialized, so it is fetched here; RequireComponent makes sure one
        // exists.
        if(!myCollider)
        {
            myCollider = GetComponent<CircleCollider2D>();
        }
    }

    public override void ActivateSkill()
    {
        if(!isReady)
            return;
        base.ActivateSkill();
        transform.position = player.transform.position;
        mySprites.SetActive(true);
        myCollider.enabled = true;
        StartCoroutine(TurnOff());
    }

    IEnumerator TurnOff()
    {
        yield return new WaitForSeconds(waitTime);
        mySprites.SetActive(false);
        myCollider.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision) 
    {
        SCP_AI_Base ai = collision.GetComponent<SCP_AI_Base>();
        // Friendly AIs and colliders without an AI component are ignored.
        if(ai && ai.AI_Alliance == AI_Faction.faction_Enemy)
        {
            collision.GetComponent<SCP_AI_Base>().Stun();
        }
    }
}
