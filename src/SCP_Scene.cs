/*
 * Marks a room. When the player enters its trigger it becomes the checker's current scene, passes
 * its bounds to the camera clamp, activates its content, teleports minions, picks background music
 * and snaps the camera. Every entry also shows the message, fades the screen, points the camera at
 * an active boss and shows the counter slider. Leaving hides the boss bar and the slider.
 */
using UnityEngine;
[RequireComponent(typeof(BoxCollider2D))]
public class SCP_Scene : MonoBehaviour
{
    [SerializeField]
    private SCP_GameController gameController;
    [Header("Camera Settings")]
    [SerializeField]
    private SCP_CameraClamp myCamera;
    [Space(10)]
    [SerializeField]
    private Vector2 x_MinMax = Vector2.zero;
    [SerializeField]
    private Vector2 y_MinMax = Vector2.zero;
    [Space(10)]
    [SerializeField]
    private GameObject actualScene;
    [Space(10)]
    [SerializeField]
    private SCP_MinionManager minionManager;
    [Header("Audio Settings")]
    [SerializeField]
    private SCP_AudioManager audioManager;
    [SerializeField]
    private AudioClip normalBGM;
    [SerializeField]
    private AudioClip bossBGM;

    [Header("Scene Settings")]
    [SerializeField]
    private SCP_SceneChecker sceneChecker;

    [Header("AI Settings")]
    [SerializeField]
    private SCP_AI_Base bossHealthUI;

    [Header("Dialogue Settings")]
    [SerializeField]
    private SCP_Dialogue dialogueManager;
    [SerializeField]
    [TextArea]
    private string message = "";

    [Header("Screen Fade Settings")]
    [SerializeField]
    private SCP_ScreenTransition screenFade;

    [Header("Counter and Slider Settings")]
    [SerializeField]
    private SCP_AI_Counter myCounter;
    public bool bossDefeated = true;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.GetComponent<SCP_PlayerController>())
        {
            // Comparing with sceneChecker runs room setup only on a room change, not when the
            // current room is entered again.
            if(sceneChecker.currentScene != this)
            {
                sceneChecker.currentScene = this;
                myCamera.x_MinMax = x_MinMax;
                myCamera.y_MinMax = y_MinMax;
                actualScene.SetActive(true);
                minionManager.TeleportAllMinions();
                PlayAudio();
                myCamera.ResetCameraPosition();
            }
            
            if(message != "")
            {
                dialogueManager.SayMessage(message);
            }

            screenFade.StartFade();

            // This runs after ResetCameraPosition, which clears secondaryTarget. In this order the
            // camera pans to the boss for two seconds; in the reverse order the pan would be
            // cancelled.
            if(bossHealthUI && bossHealthUI.gameObject.activeInHierarchy)
            {
                myCamera.secondaryTarget = bossHealthUI.transform;
            }

            if(myCounter)
            {
                myCounter.ShowSlider();
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.GetComponent<SCP_PlayerController>())
        {
            if(bossHealthUI)
            {
                bossHealthUI.HideHealthBar();            
            }
            if(myCounter)
            {
                myCounter.HideSlider();
            }
        }
        // This runs for any collider that leaves, not only the player.
        if(gameController)
        {
            gameController.FishHookPoolClear();
        }
    }
    public void PlayAudio()
    {
        // Checks the clip already on the manager's AudioSource, so entering a room that uses the
        // same track does not restart it.
        if(bossDefeated)
        {
            if(audioManager.GetComponent<AudioSource>().clip != normalBGM)
            {
                audioManager.PlayAudio(normalBGM);
            }
            return;
        }
        if(audioManager.GetComponent<AudioSource>().clip != bossBGM)
        {
            audioManager.PlayAudio(bossBGM);
        }
    }
}
