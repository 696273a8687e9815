/*
 * Keeps a UI object on the mouse by turning the cursor's screen position into a world point with z
 * set to 0 each physics step; GoToMouse snaps it there at once, so the tooltip appears in place.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SCP_UIFollowMouse : MonoBehaviour
{
    [Header("General Settings")]
    [SerializeField] Camera playerCamera;

    private void FixedUpdate() {
        Vector3 mousePos = new Vector3(playerCamera.ScreenToWorldPoint(Input.mousePosition).x, playerCamera.ScreenToWorldPoint(Input.mousePosition).y, 0);
        transform.position = mousePos;
    }

    public void GoToMouse()
    {
        Vector3 mousePos = new Vector3(playerCamera.ScreenToWorldPoint(Input.mousePosition).x, playerCamera.ScreenToWorldPoint(Input.mousePosition).y, 0);
        transform.position = mousePos;
    }
}
