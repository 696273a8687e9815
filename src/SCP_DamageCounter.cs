using System.Collections;
using UnityEngine;
using TMPro;
/// <summary>
/// Shows a sign and an amount, such as "-5" or "+10", for showTime, then hides itself, which frees
/// it for its pool.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class SCP_DamageCounter : MonoBehaviour
{
    [SerializeField]
    private float showTime = 1f;

    public void OnDamage(char sign, int amount, Vector3 position, Color color)
    {
        TextMeshProUGUI myText = GetComponent<TextMeshProUGUI>();
        myText.text = sign.ToString() + amount.ToString();
        myText.color = color;
        transform.position = position;
        StartCoroutine(Hide());
    }
    IEnumerator Hide()
    {
        yield return new WaitForSeconds(showTime);
        gameObject.SetActive(false);
    }
}
