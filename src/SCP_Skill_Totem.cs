/*
 * Totem skill: if the player is within distanceFromTotem of the existing totem, activation adds a
 * level of this skill's totemID to it. Otherwise it moves a freshly reset totem to the player and
 * gives it its first level.
 */
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class SCP_Skill_Totem : SCP_Skill
{
    [Header("Totem Settings")]
    [SerializeField] SCP_Skill_TotemBehaviour myTotem;
    [SerializeField] float distanceFromTotem = 10;
    [SerializeField] Transform playerPosition;
    [SerializeField] int totemID; 

    protected override void Start()
    {
        base.Start();
    }

    public override void ActivateSkill()
    {
        if(!isReady)
            return;
        base.ActivateSkill();
        transform.position = playerPosition.position;
        if ((transform.position - myTotem.transform.position).magnitude < distanceFromTotem)
        {
            if(!myTotem.gameObject.activeInHierarchy)
            {
                SpawnNewTotem();
            }
            else 
            {
                // LevelUp returns false when the totem is already at its maximum level, so a full
                // totem nearby is replaced with a new one.
                if(!myTotem.LevelUp(totemID))
                {
                    SpawnNewTotem();
                }
            }
        }
        else
        {
            SpawnNewTotem();
        }
    }

    void SpawnNewTotem()
    {
        myTotem.gameObject.SetActive(true);
        myTotem.ResetThis();
        myTotem.transform.position = playerPosition.position;
        myTotem.LevelUp(totemID);
    }
}
