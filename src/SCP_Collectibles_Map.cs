using UnityEngine;
/// <summary>
/// A map scroll that a unit drops; SCP_MapManager counts it as found while it is active.
/// </summary>
public class SCP_Collectibles_Map : MonoBehaviour
{
}
