/*
 * Creates amount copies of a particle prefab under this object in Awake. Pull returns the first
 * copy that is not playing, or null when every copy is busy.
 */
using System.Collections.Generic;
using UnityEngine;
public class SCP_ParticleEffects_Pool : MonoBehaviour
{
    [SerializeField]
    private int amount = 20;
    [SerializeField]
    private ParticleSystem myParticles;
    [SerializeField]
    private List<ParticleSystem> allParticles = new List<ParticleSystem>();

    private void Awake()
    {
        for (int i = 0; i < amount; i++)
        {
            ParticleSystem obj = Instantiate(myParticles, transform);
            allParticles.Add(obj);
        }
    }
    public ParticleSystem Pull()
    {
        foreach (ParticleSystem particle in allParticles)
        {
            // Nothing reserves the returned copy; it counts as free until it is played.
            if (!particle.isPlaying)
            {
                return particle;
            }
        }
        return null;
    }
}
