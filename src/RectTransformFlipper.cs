/*
 * Mirrors every target RectTransform by negating local scale x, y or both, according to the two
 * flags. Calling Flip twice brings back the original scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class RectTransformFlipper : MonoBehaviour
{
    public List<RectTransform> targets;
    public bool horizontally;
    public bool vertically;

    public void Flip()
    {
        FlipHorizontally();
        FlipVertically();
    }

    private void FlipHorizontally()
    {
        // When the flag is off, nothing is changed; an empty target list also leaves everything as
        // it was.
        if (!horizontally) return;
        foreach (RectTransform target in targets)
        {
            Vector3 scale = target.localScale;
            // For example, a scale of (1, 2, 1) becomes (-1, 2, 1).
            scale = new Vector3(-scale.x, scale.y, scale.z);
            target.localScale = scale;
        }
    }

    private void FlipVertically()
    {
        if (!vertically) return;
        foreach (RectTransform target in targets)
        {
            Vector3 scale = target.localScale;
            // For example, a scale of (1, 2, 1) becomes (1, -2, 1).
            scale = new Vector3(scale.x, -scale.y, scale.z);
            target.localScale = scale;
        }
    }
}
