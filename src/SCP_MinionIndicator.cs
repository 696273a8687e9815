using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// One UI slot of the minion bar: the icon of its minion's type, and a mark while it is selected.
/// </summary>
public class SCP_MinionIndicator : MonoBehaviour
{
    [Header("UI Settings")]
    [SerializeField]
    private Image icon;
    [SerializeField]
    private GameObject selectedMark;
    [Tooltip("One sprite for each AI_Types value, in the enum's order")]
    [SerializeField]
    private Sprite[] typeSprites;
    private SCP_AI_Base myMinion;

    public void ResetIndicator()
    {
        myMinion = null;
        icon.gameObject.SetActive(false);
        selectedMark.SetActive(false);
    }
    public void UpdateIndicator(SCP_AI_Base minion)
    {
        myMinion = minion;
        icon.sprite = typeSprites[(int)minion.AI_Type];
        icon.gameObject.SetActive(true);
    }
    public void CheckIndicator()
    {
        selectedMark.SetActive(myMinion && myMinion.isSelected);
    }
}
