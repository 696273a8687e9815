using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// Counts the player's lives: a death takes one and restores the player, and with none left the
/// game-over scene loads.
/// </summary>
public class SCP_GameController : MonoBehaviour
{
    [Header("Life Settings")]
    [SerializeField]
    private SCP_PlayerController player;
    [SerializeField]
    private int lives = 3;
    [SerializeField]
    private string gameOverSceneName = "Intro";

    [Header("Fish Hook Settings")]
    [SerializeField]
    private List<SCP_Damager_Base> fishHookPool = new List<SCP_Damager_Base>();

    public void MinusLife()
    {
        lives--;
        if(lives > 0)
        {
            player.ResetStats();
            return;
        }
        SceneManager.LoadScene(gameOverSceneName);
    }
    public void FishHookPoolClear()
    {
        foreach (SCP_Damager_Base hook in fishHookPool)
        {
            hook.Disable();
        }
    }
}
