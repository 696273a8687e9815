using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class SCP_Door : MonoBehaviour
{
    [SerializeField] private Sprite DoorOpen;
    public SCP_Dialogue myDialogue;
    /// <summary>
    /// Unity calls this on each new solid contact. Once the collider is disabled, no more contacts
    /// arrive, so the unlock message and sound play only once.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D collider)
    {
        //If Player collides with the door
        if (collider.gameObject.GetComponent<SCP_PlayerController>() != null)
        {
            //And if the door is not locked
            if (isLocked == false)
            {
                //player can pass, open the door
                //we change the sprite of the door
                this.GetComponent<SpriteRenderer>().sprite = DoorOpen;
                //and we change the collision box
                this.GetComponent<BoxCollider2D>().enabled = false;

                myDialogue.SayMessage("Gate is unlocked!");
                myAudioManager.PlayAudioOneShot(myAudio);
            }
            else
            {
               myDialogue.SayMessage("I don't have the key to unlock this gate.");
            }
        }
    }
    [Header("Audio Settings")]
    [SerializeField] private SCP_AudioManager myAudioManager;
    [SerializeField] private AudioClip myAudio;

    /// <summary>
    /// Doors start locked until other code clears this.
    /// </summary>
    public bool isLocked = true;

}
