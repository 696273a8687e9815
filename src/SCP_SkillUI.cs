using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// Skill-tree entry: hover shows its description, and a left click triggers the linked skill.
/// </summary>
public class SCP_SkillUI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] SCP_Skill mySkill;

    [Space (10)]
    [TextArea] [SerializeField] string description = "";
    [Space (10)]
    [SerializeField] SCP_UIFollowMouse textBox;
    [SerializeField] TextMeshProUGUI text;

    public void OnPointerEnter(PointerEventData data)
    {
        textBox.GoToMouse();
        textBox.gameObject.SetActive(true);
        text.text = description;
    }

    public void OnPointerExit(PointerEventData data)
    {
        textBox.gameObject.SetActive(false);
    }

    public void OnPointerClick(PointerEventData data)
    {
        // Only the left button fires a skill that is activated, and it goes through ActivateSkill,
        // which still applies the ready check.
        if(data.button == PointerEventData.InputButton.Left && mySkill.isActivated)
        {
            mySkill.ActivateSkill();
        }
    }
}
