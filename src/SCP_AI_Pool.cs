using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Pool of one unit prefab. Pull never returns null: when no unit waits, a new inactive one is
/// made; the caller activates what it pulls.
/// </summary>
public class SCP_AI_Pool : MonoBehaviour
{
    [SerializeField]
    private SCP_AI_Base myPrefab;
    [SerializeField]
    private List<SCP_AI_Base> waitingAI = new List<SCP_AI_Base>();

    public SCP_AI_Base Pull()
    {
        if (waitingAI.Count > 0)
        {
            SCP_AI_Base ai = waitingAI[0];
            waitingAI.RemoveAt(0);
            return ai;
        }
        SCP_AI_Base obj = Instantiate(myPrefab, transform);
        obj.gameObject.SetActive(false);
        return obj;
    }
    public void Push(SCP_AI_Base ai)
    {
        waitingAI.Add(ai);
    }
}
