/*
 * Enumerations for AI faction, unit type, behaviour state, and whether an effect heals or damages.
 */
using UnityEngine;

public enum AI_Faction 
{
    faction_Friendly, faction_Enemy
}

public enum AI_Types 
{
    type_Null, type_Spear, type_Healer, type_Blowdart, type_FishHook
}

public enum AI_States
{
    state_Null, state_Idle, state_Patrolling, state_Chasing, state_Attacking, state_AfterAttack, state_Stunned, state_GoToPositionOverride
}

public enum damageType
{
    heal, damage
}
