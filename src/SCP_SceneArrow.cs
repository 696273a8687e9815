/*
 * Fades an arrow sprite in while the player is inside its trigger and out after the player leaves.
 * Update raises alpha at fadeSpeed per second until it passes targetAlpha, then pins it there;
 * once the player is out, Update lowers alpha back toward zero.
 */
using UnityEngine;
[RequireComponent(typeof(BoxCollider2D))]
public class SCP_SceneArrow : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer mySprite;
    [Range(0, 1)]
    [SerializeField]
    private float targetAlpha = 0.7f;
    [SerializeField]
    private float fadeSpeed = 1f;
    private bool playerEntered = false;
    private void Start()
    {
        if(!mySprite)
        {
            mySprite = GetComponent<SpriteRenderer>();
        }
    }
    private void Update()
    {
        if(playerEntered == true)
        {
            if(mySprite.color.a < targetAlpha)
            {
                float alpha = mySprite.color.a;
                alpha += fadeSpeed * Time.deltaTime;
                mySprite.color = new Color(mySprite.color.r, mySprite.color.g, mySprite.color.b, alpha);
                return;
            }
            // Pinning undoes the overshoot of the last step: 0.69 plus a 0.05 step gives 0.74, and
            // on the next frame alpha is set to 0.7.
            mySprite.color = new Color(mySprite.color.r, mySprite.color.g, mySprite.color.b, targetAlpha);
            return;
        }
        if(mySprite.color.a > 0)
        {
            float alpha = mySprite.color.a;
            alpha -= fadeSpeed * Time.deltaTime;
            mySprite.color = new Color(mySprite.color.r, mySprite.color.g, mySprite.color.b, alpha);
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.GetComponent<SCP_PlayerController>())
        {
            playerEntered = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.GetComponent<SCP_PlayerController>())
        {
            playerEntered = false;            
        }
    }
}
