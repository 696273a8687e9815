using System.Collections;
using UnityEngine;
using TMPro;
/// <summary>
/// Shows a message in the text box and hides the box after showTime; a new message restarts the
/// time.
/// </summary>
public class SCP_Dialogue : MonoBehaviour
{
    [SerializeField]
    private GameObject textBox;
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private float showTime = 3f;

    public void SayMessage(string message)
    {
        text.text = message;
        textBox.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(HideMessage());
    }
    IEnumerator HideMessage()
    {
        yield return new WaitForSeconds(showTime);
        textBox.SetActive(false);
    }
}
