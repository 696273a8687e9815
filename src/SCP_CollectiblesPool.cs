using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Pool of drops. Pull hands out the first inactive drop and makes another when all are out; the
/// caller places and activates it.
/// </summary>
public class SCP_CollectiblesPool : MonoBehaviour
{
    [SerializeField]
    private Transform myCollectible;
    [SerializeField]
    private List<Transform> allCollectibles = new List<Transform>();

    public Component Pull()
    {
        foreach (Transform collectible in allCollectibles)
        {
            if (!collectible.gameObject.activeSelf)
            {
                return collectible;
            }
        }
        Transform obj = Instantiate(myCollectible, transform);
        obj.gameObject.SetActive(false);
        allCollectibles.Add(obj);
        return obj;
    }
}
