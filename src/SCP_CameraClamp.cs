/*
 * Moves its own transform toward the main target every physics step, or toward secondaryTarget for
 * two seconds while one is set, then clamps x and y to bounds that other scripts assign. The
 * cameraMovement handle is non-null while that two-second timer runs, so the timer starts only
 * once per secondary target. ResetCameraPosition cancels the timer and snaps straight to the main
 * target.
 */
using UnityEngine;
public class SCP_CameraClamp : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    public Transform secondaryTarget;

    public Vector2 x_MinMax = Vector2.zero;
    public Vector2 y_MinMax = Vector2.zero;

    [SerializeField]
    private float zPosition = -10f;
    private Coroutine cameraMovement;
    [Space(10)]
    [SerializeField]
    private float cameraMoveSpeed = 50f;

    private void FixedUpdate()
    {
        if(!secondaryTarget)
        {
            // The lerp factor is cameraMoveSpeed * deltaTime. In FixedUpdate that is the fixed
            // step, so 50 * 0.02 gives 1 and the camera lands on the target each step.
            transform.position = Vector3.Lerp(transform.position, target.position, cameraMoveSpeed * Time.deltaTime);
        }
        else
        {
            if(cameraMovement == null)
            {
                cameraMovement = StartCoroutine(StartCameraMovement());
            }
            transform.position = Vector3.Lerp(transform.position, secondaryTarget.position, cameraMoveSpeed * Time.deltaTime);
        }
        // z is always reset to zPosition, whatever the targets' z.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, x_MinMax.x, x_MinMax.y), Mathf.Clamp(transform.position.y, y_MinMax.x, y_MinMax.y), zPosition);
    }
    public void ResetCameraPosition()
    {
        StopAllCoroutines();
        transform.position = target.position;
        secondaryTarget = null;
        cameraMovement = null;
    }
    private System.Collections.IEnumerator StartCameraMovement()
    {
        yield return new WaitForSeconds(2f);
        secondaryTarget = null;
        cameraMovement = null;
    }
}
