/*
 * Holds the player controller that skills cast from and the skill list; ResetSkillCooldown starts
 * the cooldown on each dependent skill, including the one that called it.
 */
using UnityEngine;

public class SCP_SkillManager : MonoBehaviour
{
    [Space (10)]
    [SerializeField] SCP_PlayerController _playerPosition;
    public SCP_PlayerController playerPosition { get { return _playerPosition; } }
    public SCP_Skill[] allSkills;

    public void ResetSkillCooldown()
    {
        foreach(SCP_Skill skill in allSkills)
        {
            if(skill.isDependent)
            {
                skill.SetCooldown();
            }
        }
    }
}
