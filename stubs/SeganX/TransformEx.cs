// Stand-in for SeganX's TransformEx (global namespace): helpers on Transform and RectTransform.
using UnityEngine;

public static class TransformEx
{
    public static RectTransform AsRectTransform(this Transform self)
    {
        return self as RectTransform;
    }

    public static RectTransform SetAnchordPositionX(this Transform self, float x)
    {
        RectTransform rectTransform = self.AsRectTransform();
        rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
        return rectTransform;
    }

    public static RectTransform SetAnchordWidth(this Transform self, float width)
    {
        RectTransform rectTransform = self.AsRectTransform();
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
        return rectTransform;
    }

    public static T GetChild<T>(this Transform self, int index) where T : Component
    {
        return self.GetChild(index).GetComponent<T>();
    }

    /// <summary>
    /// Destroys `count` children from `startIndex` (-1: all the rest). They leave the hierarchy at once,
    /// so the children that stay and the ones added next are counted without them.
    /// </summary>
    public static Transform RemoveChildren(this Transform self, int startIndex = 0, int count = -1)
    {
        int end = count < 0 ? self.childCount : Mathf.Min(self.childCount, startIndex + count);
        for (int i = end - 1; i >= startIndex; i--)
        {
            RemoveChild(self.GetChild(i));
        }
        return self;
    }

    /// <summary>Destroys every child but the one at index `except`.</summary>
    public static Transform RemoveChildrenBut(this Transform self, int except)
    {
        for (int i = self.childCount - 1; i >= 0; i--)
        {
            if (i != except)
            {
                RemoveChild(self.GetChild(i));
            }
        }
        return self;
    }

    /// <summary>Multiplies the local scale by `factors`, axis by axis.</summary>
    public static Transform Scale(this Transform self, Vector3 factors)
    {
        self.localScale = Vector3.Scale(self.localScale, factors);
        return self;
    }

    public static Transform SetParent(this Transform self, Transform parent, Vector3 localPosition, Vector3 localScale)
    {
        self.SetParent(parent, false);
        self.localPosition = localPosition;
        self.localScale = localScale;
        return self;
    }

    /// <summary>The index of the first active child, or -1.</summary>
    public static int GetActiveChild(this Transform self)
    {
        for (int i = 0; i < self.childCount; i++)
        {
            if (self.GetChild(i).gameObject.activeSelf)
            {
                return i;
            }
        }
        return -1;
    }

    private static void RemoveChild(Transform child)
    {
        child.SetParent(null, false);
        Object.Destroy(child.gameObject);
    }
}
