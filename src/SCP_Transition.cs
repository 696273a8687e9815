/*
 * One screen in a sequence run by SCP_TransitionManager. StartFade sets startAlpha, and after
 * waitTime seconds Update lerps the canvas group toward endAlpha over fadeTime. When alpha reaches
 * zero it tells the manager to advance and deactivates itself.
 */
using UnityEngine;
[RequireComponent(typeof(CanvasGroup))]
public class SCP_Transition : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup myCanvas;
    [SerializeField]
    private SCP_TransitionManager myManager;
    [Header("Fade Settings")]
    [SerializeField]
    private float startAlpha = 1f;
    [SerializeField]
    private float endAlpha;
    [SerializeField]
    private float fadeTime = 1f;
    [SerializeField]
    private float waitTime = 3f;
    private float cTime;
    private bool isFading;

    private void Awake()
    {
        if(!myCanvas)
        {
            myCanvas = GetComponent<CanvasGroup>();
        }
    }
    private void Update()
    {
        if(isFading)
        {
            cTime += Time.deltaTime;
            if (cTime >= fadeTime)
            {
                cTime = fadeTime;
            }
            myCanvas.alpha = Mathf.Lerp(startAlpha, endAlpha,cTime/fadeTime);
            // The hand-off needs an endAlpha of 0 or below: with a positive endAlpha the lerp
            // stops there and the manager is never called.
            if (myCanvas.alpha <= 0f)
            {
                myManager.UpdateTransition();
                gameObject.SetActive(false);
            }
        }
    }
    private System.Collections.IEnumerator StartFading()
    {
        yield return new WaitForSeconds(waitTime);
        isFading = true;
    }
    public void StartFade()
    {
        myCanvas.alpha = startAlpha;
        cTime = 0;
        StartCoroutine(StartFading());
    }
}
