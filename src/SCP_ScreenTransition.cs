using UnityEngine;
/// <summary>
/// Room fade: covers the screen at once and fades it out over fadeTime; it can start again on
/// every room entry.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class SCP_ScreenTransition : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup myCanvas;
    [Header("Fade Settings")]
    [SerializeField]
    private float fadeTime = 1f;
    private float cTime;
    private bool isFading;

    private void Update()
    {
        if(isFading)
        {
            cTime += Time.deltaTime;
            if (cTime >= fadeTime)
            {
                cTime = fadeTime;
                isFading = false;
            }
            myCanvas.alpha = Mathf.Lerp(1f, 0f, cTime / fadeTime);
        }
    }
    public void StartFade()
    {
        myCanvas.alpha = 1f;
        cTime = 0;
        isFading = true;
    }
}
