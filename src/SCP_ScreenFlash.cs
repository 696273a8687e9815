using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Image))]
public class SCP_ScreenFlash : MonoBehaviour
{
    [SerializeField]
    private float decreaseTime = 1f;
    public Image myImage;
    private float imageAlpha = 0f;
    private float startAlpha;

    private void Start()
    {
        myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, 0f);
        imageAlpha = myImage.color.a;
    }
    /// <summary>
    /// Alpha follows startAlpha * (1 - sin(t * pi/2)) with t = elapsed / decreaseTime, so it starts
    /// at startAlpha and falls fast near the end; with decreaseTime 1, at 0.5s alpha is about 0.29
    /// of startAlpha.
    /// </summary>
    private void Update()
    {
        if (myImage.color.a > 0f)
        {
            imageAlpha += Time.deltaTime;
            if (imageAlpha > decreaseTime)
            {
                imageAlpha = decreaseTime;
            }
            float alpha = imageAlpha / decreaseTime;

            myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, startAlpha * (1 - Mathf.Sin(alpha * Mathf.PI * 0.5f)));
        }
    }
    /// <summary>
    /// Sets alpha directly so Update sees a value above zero and begins fading.
    /// </summary>
    public void OnFlash(float newStartAlpha)
    {
        imageAlpha = 0f;
        startAlpha = newStartAlpha;

        myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, startAlpha);
    }
}
