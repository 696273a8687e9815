/*
 * Moves this object from startPos to the target with ease-in. The lerp factor is the squared
 * fraction of moveTime elapsed, so at half the time it has covered a quarter of the way. Activate
 * restarts the move from a new start point.
 */
using UnityEngine;
public class SCP_UIGoTowards : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private float moveTime = 1f;
    private float currentTime;
    [SerializeField]
    private Vector3 startPos = Vector3.zero;
    private void LateUpdate()
    {
        currentTime += Time.deltaTime;
        if(currentTime > moveTime)
        {
            currentTime = moveTime;
        }
        float totalTime = (currentTime/moveTime)*(currentTime/moveTime);
        transform.position = Vector3.Lerp(startPos,target.position,totalTime);
    }
    public void Activate(Vector3 startPosition)
    {
        startPos = startPosition;
        currentTime = 0f;
    }
}
