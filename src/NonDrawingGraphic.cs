/*
 * A UI Graphic that draws nothing: its mesh is always empty, and dirty marks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic
{
    public override void SetMaterialDirty() { return; }
    public override void SetVerticesDirty() { return; }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        return;
    }
}
