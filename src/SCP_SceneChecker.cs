/*
 * Shared holder of the room the player last entered, which SCP_Scene triggers write.
 */
using UnityEngine;
public class SCP_SceneChecker : MonoBehaviour
{
    public SCP_Scene currentScene;
}
