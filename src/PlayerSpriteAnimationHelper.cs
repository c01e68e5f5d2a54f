/*
 * Swaps the renderer's sprite whenever CurrentSheetIndex is set; Awake caches the renderer, which
 * the setter needs.
 */
using UnityEngine;

/// <summary>
/// Picks which skin's sprite sheet the SpriteRenderer shows.
/// </summary>
public class PlayerSpriteAnimationHelper : MonoBehaviour
{
    public Sprite[] sheets;
    private SpriteRenderer spriteRenderer;
    private int currentSheetIndex;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public int CurrentSheetIndex
    {
        get { return currentSheetIndex; }
        set
        {
            currentSheetIndex = value;
            // value must be a valid index into sheets; the host builds four.
            spriteRenderer.sprite = sheets[value];
        }
    }
}
