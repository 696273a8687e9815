/*
 * Plays SCP_Transition screens one after another. Start fades the first, each completion starts
 * the next, and after the last one nextLevelName loads. With canSkip set, any key press loads the
 * level at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class SCP_TransitionManager : MonoBehaviour
{
    [SerializeField]
    private SCP_Transition[] myTransitions;
    private int cTransition = 0;
    [SerializeField]
    private string nextLevelName = "Level";
    [Space(10)]
    [SerializeField]
    private bool canSkip = false;
    [Space(10)]
    [SerializeField]
    private GameObject screenOverride;
    private void Start()
    {
        myTransitions[cTransition].StartFade();
    }
    /// <summary>
    /// Loads the level once the last screen (index Length - 1) has faded.
    /// </summary>
    public void UpdateTransition()
    {
        if(cTransition >= myTransitions.Length-1)
        {
            SceneManager.LoadScene(nextLevelName);
            return;
        }
        cTransition++;
        myTransitions[cTransition].StartFade();
    }
    private void Update()
    {
        if(canSkip && Input.anyKeyDown)
        {
            SceneManager.LoadScene(nextLevelName);
            // LoadScene takes effect on the next frame, so the override is activated in the
            // current scene before that scene is replaced.
            if(screenOverride)
            {
                screenOverride.SetActive(true);
            }
        }
    }
}
