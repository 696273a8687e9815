using UnityEngine;
/// <summary>
/// A hit area owned by a unit. Units hit by a damager of the other faction read its owner.
/// </summary>
public class SCP_Damager_Base : MonoBehaviour
{
    [Header("Damager Settings")]
    public AI_Faction damagerAlliance;
    public SCP_AI_Base owner;

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
