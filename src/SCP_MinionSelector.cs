/*
 * Does drag-box selection of friendly AI. The manager supplies both corners, and LateUpdate places
 * and scales a pivot to span them. The trigger collider gathers friendly AI that enter and drops
 * them when they leave. When the left button is released, each gathered AI is selected, the list
 * is cleared and the object turns itself off, which collapses the box.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class SCP_MinionSelector : MonoBehaviour
{
    [Header("General Settings")]
    [SerializeField] private Transform pivot;

    public Vector2 Startpos = Vector2.zero;
    public Vector2 currentMousePos = Vector2.zero;

    private List<SCP_AI_Base> allCollidedAI = new List<SCP_AI_Base>();

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // AI are gathered only while the collider's size is nonzero on both axes.
        if (GetComponent<BoxCollider2D>().size.x != 0 && GetComponent<BoxCollider2D>().size.y != 0)
        {
            SCP_AI_Base ai = collision.GetComponent<SCP_AI_Base>();

            if(ai != null && ai.AI_Alliance == AI_Faction.faction_Friendly)
            {
                if (!allCollidedAI.Contains(ai))
                    allCollidedAI.Add(ai);
            }
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        SCP_AI_Base ai = collision.GetComponent<SCP_AI_Base>();

        if (ai != null && ai.AI_Alliance == AI_Faction.faction_Friendly)
        {
            allCollidedAI.Remove(ai);
        }
    }
    private void LateUpdate()
    {
        pivot.position = Startpos;
        // Y is flipped so a downward drag gives a positive scale. For example, start (0,0) and
        // cursor (3,-2) give a scale of (3,2,0).
        pivot.localScale = new Vector3(currentMousePos.x - Startpos.x, Startpos.y - currentMousePos.y, 0);
    }
    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Mouse0))
        {
            foreach (SCP_AI_Base ai in allCollidedAI)
            {
                ai.SelectMinion();
            }

            allCollidedAI.Clear();
            // The manager turns the selector back on and re-pins its start corner on the next left
            // press.
            gameObject.SetActive(false);
        }
    }
    private void OnDisable()
    {
        // The box is collapsed so it starts at zero size when it is turned on again.
        pivot.localScale = Vector3.zero;
    }
}
