/*
 * Shakes a camera transform around a fixed local position. OnShake sets a duration and intensity,
 * and until that time runs out Update offsets x and y randomly within ±intensity and puts z at 0.
 * It then restores cameraStartPos.
 */
using UnityEngine;
public class SCP_ScreenShake : MonoBehaviour
{
    [SerializeField]
    private Vector3 cameraStartPos = Vector3.zero;
    [SerializeField]
    private Transform myCamera;
    private float currentShake = 0f;
    [SerializeField]
    private float shakeIntensity;
    private void Update()
    {
        if(currentShake > 0f)
        {
            currentShake -= Time.deltaTime;

            myCamera.localPosition = new Vector3(cameraStartPos.x + Random.Range(-shakeIntensity, shakeIntensity),cameraStartPos.y + Random.Range(-shakeIntensity, shakeIntensity),0f);
            if(currentShake <= 0f)
            {
                currentShake = 0f;
                myCamera.localPosition = cameraStartPos;
            }
        }
    }
    public void OnShake(float shakeTime, float intensity)
    {
        currentShake = shakeTime;
        shakeIntensity = intensity;
    }
}
