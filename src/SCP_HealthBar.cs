/*
 * Drives a Slider from either a player or an AI: Start sets the maximum and Update copies current
 * health every frame. The player is used when both are assigned.
 */
using UnityEngine;
using UnityEngine.UI;
public class SCP_HealthBar : MonoBehaviour
{
    [SerializeField]
    private SCP_PlayerController myPlayer;
    [SerializeField]
    private SCP_AI_Base myAI;

    public Slider healthBar;
    private void Start()
    {
        healthBar = GetComponent<Slider>();
        if(myPlayer)
        {
            healthBar.maxValue = myPlayer.player_SCO.health;
            return;
        }
        if(myAI)
        {
            healthBar.maxValue = myAI.AI_Stats.AI_MaxHealth;
        }
    }
    private void Update()
    {
        if(myPlayer)
        {
            healthBar.value = myPlayer.currentHealth;
            return;
        }
        if(myAI)
        {
            healthBar.value = myAI.currentHealth;
        }
    }
}
