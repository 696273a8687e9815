using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Pool of corpses. Pull never returns null: when no corpse waits, a new inactive one is made; the
/// caller activates what it pulls.
/// </summary>
public class SCP_CorpseManager : MonoBehaviour
{
    [SerializeField]
    private SCP_Corpse myPrefab;
    [SerializeField]
    private List<SCP_Corpse> waitingCorpses = new List<SCP_Corpse>();

    public SCP_Corpse Pull()
    {
        if (waitingCorpses.Count > 0)
        {
            SCP_Corpse corpse = waitingCorpses[0];
            waitingCorpses.RemoveAt(0);
            return corpse;
        }
        SCP_Corpse obj = Instantiate(myPrefab, transform);
        obj.gameObject.SetActive(false);
        return obj;
    }
    public void Push(SCP_Corpse corpse)
    {
        waitingCorpses.Add(corpse);
    }
}
