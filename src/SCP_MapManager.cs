using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Every map of the game; a map counts as found while it is active.
/// </summary>
public class SCP_MapManager : MonoBehaviour
{
    public List<GameObject> allMaps = new List<GameObject>();
}
