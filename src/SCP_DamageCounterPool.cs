using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Pool of damage counters. A counter is free while it is not showing (inactive); Pull makes
/// another when all are showing.
/// </summary>
public class SCP_DamageCounterPool : MonoBehaviour
{
    [SerializeField]
    private SCP_DamageCounter myCounter;
    [SerializeField]
    private List<SCP_DamageCounter> allCounters = new List<SCP_DamageCounter>();

    public SCP_DamageCounter Pull()
    {
        foreach (SCP_DamageCounter counter in allCounters)
        {
            if (!counter.gameObject.activeSelf)
            {
                return counter;
            }
        }
        SCP_DamageCounter obj = Instantiate(myCounter, transform);
        obj.gameObject.SetActive(false);
        allCounters.Add(obj);
        return obj;
    }
}
