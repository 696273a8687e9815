using System.Collections;
using UnityEngine;
/// <summary>
/// A fallen unit that can be raised. Left alone, it decays after lifeTime and goes back to its
/// manager.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SCP_Corpse : MonoBehaviour
{
    [Header("Corpse Settings")]
    public AI_Types corpseType;
    [SerializeField]
    private SCP_CorpseManager myManager;
    [SerializeField]
    private float lifeTime = 10f;
    [Space(10)]
    [Tooltip("One sprite for each AI_Types value, in the enum's order")]
    [SerializeField]
    private Sprite[] typeSprites;

    public void ChangeSprite()
    {
        GetComponent<SpriteRenderer>().sprite = typeSprites[(int)corpseType];
    }
    public void StartCountdown()
    {
        StartCoroutine(Decay());
    }
    IEnumerator Decay()
    {
        yield return new WaitForSeconds(lifeTime);
        myManager.Push(this);
        gameObject.SetActive(false);
    }
}
