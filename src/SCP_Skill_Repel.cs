/*
 * Repel skill: activation moves it to the player, resets its scale to zero and enables its circle
 * collider, then grows its scale each frame for waitTime seconds before the collider and the
 * growth are switched off. Start tells the physics engine to ignore collisions between myLayer and
 * each listed layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class SCP_Skill_Repel : SCP_Skill
{
    [Header("Repel Settings")]
    [SerializeField] CircleCollider2D myCollider;
    [Space (10)]
    [SerializeField] float growSpeed = 10;
    [SerializeField] ParticleSystem myParticles;
    [SerializeField] float waitTime = 1;
    bool isGrowing;
    [Space (10)]
    [SerializeField] int myLayer = 12;
    [SerializeField] int[] ignoredLayers = new int[0];

    protected override void Start()
    {
        base.Start();

        if(!myCollider)
        {
            myCollider = GetComponent<CircleCollider2D>();
        }

        foreach(int i in ignoredLayers)
        {
            Physics2D.IgnoreLayerCollision(myLayer, i);
        }
    }

    protected override void Update()
    {
        base.Update();

        if(isGrowing)
        {
            // Growth doesn't depend on frame rate: with growSpeed 10 and waitTime 1, the scale
            // reaches about 10 before it stops.
            transform.localScale += new Vector3 (growSpeed, growSpeed, growSpeed) * Time.deltaTime;
        }
    }

    public override void ActivateSkill()
    {
        // Checked before the base call so the scale and position don't reset while the skill is on
        // cooldown.
        if(!isReady)
            return;
        base.ActivateSkill();
        transform.localScale = Vector3.zero;
        transform.position = mySkillManager.playerPosition.transform.position;
        myCollider.enabled = true;
        isGrowing = true;
        myParticles.Play();
        StartCoroutine(TurnOff());
    }

    IEnumerator TurnOff()
    {
        yield return new WaitForSeconds(waitTime);
        DeactivateSkill();
    }

    void DeactivateSkill()
    {
        myCollider.enabled = false;
        isGrowing = false;
    }
}
