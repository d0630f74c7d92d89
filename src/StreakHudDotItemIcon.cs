/*
 * A HUD dot for one streak slot that switches its Image between a default, a black and a red
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class StreakHudDotItemIcon : MonoBehaviour
{
    public enum State
    {
        Default,
        Black,
        Red
    }

    public Image  image;
    public Sprite defaultSprite;
    public Sprite blackSprite;
    public Sprite redSprite;

    private State state;

    /// <summary>
    /// Returns itself so it can be chained right after Instantiate.
    /// </summary>
    public StreakHudDotItemIcon Init()
    {
        image.sprite = defaultSprite;
        return this;
    }

    public State GetState()
    {
        return state;
    }

    public void SetDefault()
    {
        SetSprite(defaultSprite);
    }

    public void SetBlack()
    {
        SetSprite(blackSprite);
    }

    public void SetRed()
    {
        SetSprite(redSprite);
    }

    private void SetSprite(Sprite sprite)
    {
        image.sprite = sprite;
    }
}
