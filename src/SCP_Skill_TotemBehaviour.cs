/*
 * A totem that stacks up to three levels, each of which sets a sprite and raises the speed,
 * defence or attack level chosen by the totem ID. Friendly AIs inside its trigger get the buff
 * values for the current levels on enter and on every stay, and lose them on exit. Each level-up
 * restarts a lifetime timer; when it runs out, the totem clears its levels, removes the buffs from
 * every AI it recorded, and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SCP_Skill_TotemBehaviour : MonoBehaviour
{
    [Header("General Settings")]
    [SerializeField] private int _currentLevel = 0;
    public int currentLevel { get { return _currentLevel; } }

    [SerializeField] Sprite[] typeSprite;
    [SerializeField] SpriteRenderer[] totemSprite;
    int maxLevel = 3;
    [SerializeField] float lifeTime = 10f;

    [Header("Buff Settings")]
    [SerializeField] int currentAtkLvl = 0;
    [SerializeField] int[] atkBuff;
    [Space (10)]
    [SerializeField] int currentDefLvl = 0;
    [SerializeField] int[] atkDebuff;
    [Space (10)]
    [SerializeField] int currentSpdLvl = 0;
    [SerializeField] float[] spdMult;

    [Header("AI Settings")]
    [SerializeField] List<SCP_AI_Base> myAIs = new List<SCP_AI_Base>();

    [Header("Particle Settings")]
    [SerializeField] ParticleSystem spawnEffects;
    [SerializeField] float distanceBetween = 1;

    public bool LevelUp(int totemID)
    {
        if(_currentLevel >= maxLevel)
            return false;
        _currentLevel++;
        // Level n fills sprite slot n-1, so the first level goes in slot 0; typeSprite is indexed
        // by totemID.
        totemSprite[_currentLevel-1].sprite = typeSprite[totemID];
        // IDs other than 0, 1 and 2 still take a level and a sprite but raise no buff level.
        switch (totemID)
        {
            case 0 :
                currentSpdLvl++;
                break;
            case 1 :
                currentDefLvl++;
                break;
            case 2 :
                currentAtkLvl++;
                break;
        }
        // The spawn effect plays at the height of the new level; for example, level 3 with
        // distanceBetween 1 sits at y 2.
        spawnEffects.transform.localPosition = new Vector3(0, (currentLevel - 1) * distanceBetween, 0);
        spawnEffects.Play();
        // Stopping the running timer before starting a new one gives the totem its full lifetime
        // again on each level-up.
        StopAllCoroutines();
        StartCoroutine(WaitTime());
        return true;
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(lifeTime);
        ResetThis();
        DestroySelf();
    }

    public void ResetThis()
    {
        foreach(SpriteRenderer s in totemSprite)
        {
            s.sprite = null;
        }
        currentAtkLvl = 0;
        currentDefLvl = 0;
        currentSpdLvl = 0;
        _currentLevel = 0;
    }

    void DestroySelf()
    {
        foreach(SCP_AI_Base ai in myAIs)
        {
            ai.atkBuff = 0;
            ai.atkDebuff = 0;
            ai.spdMult = 1;
            ai.buffEffect.gameObject.SetActive(false);
        }
        // Clearing the list means AIs must enter the trigger again to be tracked when the totem is
        // reused.
        myAIs.Clear();
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision) 
    {
        SCP_AI_Base ai = collision.GetComponent<SCP_AI_Base>();
        if (ai && ai.AI_Alliance == AI_Faction.faction_Friendly)
        {
            if(!myAIs.Contains(ai))
            {
                myAIs.Add(ai);
            }
            // Buff arrays are indexed by level minus one; a level of zero leaves the AI's current
            // value untouched.
            if(currentAtkLvl != 0)
                ai.atkBuff = atkBuff[currentAtkLvl-1];
            if(currentDefLvl != 0)
                ai.atkDebuff = atkDebuff[currentDefLvl-1];
            if(currentSpdLvl != 0)
                ai.spdMult = spdMult[currentSpdLvl-1];
            ai.buffEffect.gameObject.SetActive(true);
        }
    }

    private void OnTriggerStay2D(Collider2D collision) 
    {
        SCP_AI_Base ai = collision.GetComponent<SCP_AI_Base>();
        if (ai && ai.AI_Alliance == AI_Faction.faction_Friendly)
        {
            if(currentAtkLvl != 0)
                ai.atkBuff = atkBuff[currentAtkLvl-1];
            if(currentDefLvl != 0)
                ai.atkDebuff = atkDebuff[currentDefLvl-1];
            if(currentSpdLvl != 0)
                ai.spdMult = spdMult[currentSpdLvl-1];
        }
    }

    private void OnTriggerExit2D(Collider2D collision) 
    {
        SCP_AI_Base ai = collision.GetComponent<SCP_AI_Base>();
        if (ai && ai.AI_Alliance == AI_Faction.faction_Friendly)
        {
            // Exit sets neutral values: no attack buff, no debuff, and a speed multiplier of 1.
            ai.atkBuff = 0;
            ai.atkDebuff = 0;
            ai.spdMult = 1;
            ai.buffEffect.gameObject.SetActive(false);
        }
    }
}
