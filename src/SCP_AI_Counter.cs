using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Counts kills on a slider that a room shows while the player is in it.
/// </summary>
public class SCP_AI_Counter : MonoBehaviour
{
    [SerializeField]
    private Slider mySlider;

    public void IncreaseCounter()
    {
        mySlider.value++;
    }
    public void ShowSlider()
    {
        mySlider.gameObject.SetActive(true);
    }
    public void HideSlider()
    {
        mySlider.gameObject.SetActive(false);
    }
}
