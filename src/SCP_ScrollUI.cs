/*
 * Shows a tooltip while the pointer is over this element, reporting how many maps in the map
 * manager are currently active as the scroll count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class SCP_ScrollUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("UI Settings")]
    [SerializeField] SCP_UIFollowMouse textBox;
    [SerializeField] TextMeshProUGUI text;

    [Space (10)]
    [SerializeField] SCP_MapManager mapManager;
    int counter = 0;

    public void OnPointerEnter(PointerEventData data)
    {
        textBox.GoToMouse();
        textBox.gameObject.SetActive(true);

        // Reset before counting so repeated hovers don't accumulate; only maps active in the
        // hierarchy count, so a map under an inactive parent is not counted.
        counter = 0;
        foreach(GameObject map in mapManager.allMaps)
        {
            if(map.activeInHierarchy)
            {
                counter++;
            }
        }
        text.text = counter.ToString() + " scrolls found! I should be able to resurrect my parents when all scrolls are found!";
    }

    public void OnPointerExit(PointerEventData data)
    {
        textBox.gameObject.SetActive(false);
    }
}
