/*
 * Swaps one SpriteRenderer between two Inspector-assigned sprites, Tank and Showdown.
 */
using UnityEngine;

public class UIZombieStandChange : MonoBehaviour
{
    public SpriteRenderer SprRenderer;
    public Sprite Tank;
    public Sprite Showdown;
    public void SetSpriteToTank()
    {
        SprRenderer.sprite = Tank;
    }
    public void SetSpriteToShowdown()
    {
        SprRenderer.sprite = Showdown;
    }
}
