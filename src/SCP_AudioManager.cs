using UnityEngine;
/// <summary>
/// PlayAudio changes the music on the source; PlayAudioOneShot plays a sound over it.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SCP_AudioManager : MonoBehaviour
{
    public void PlayAudio(AudioClip clip)
    {
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();
    }
    public void PlayAudioOneShot(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShot(clip);
    }
}
