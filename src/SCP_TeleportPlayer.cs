/*
 * Moves the player to the target's position when it enters this trigger. Start hides this object's
 * sprite and the target's, so neither point is visible in play.
 */
using UnityEngine;
[RequireComponent(typeof(BoxCollider2D))]
public class SCP_TeleportPlayer : MonoBehaviour
{
    [Header("Teleporter Settings")]
    [SerializeField]
    private Transform target;
    private void Start()
    {
        if (GetComponent<SpriteRenderer>())
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
        if(target.GetComponent<SpriteRenderer>())
        {
            target.GetComponent<SpriteRenderer>().enabled = false;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.GetComponent<SCP_PlayerController>())
        {
            collision.transform.position = target.position;
        }
    }
}
