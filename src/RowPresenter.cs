/*
 * Fills one pyramid row with a level icon for each level in that row. Each icon receives its star
 * count, unlock flag, level index and the start callback that PyramidPresenter supplies.
 */
using System;
using Norbevex.Foundation.Base;
using UnityEngine;

public class RowPresenter : MonoBehaviour
{
    public ChallengeLevelNodeIcon levelNodeIconPrefab;
    public RectTransform content;

    public RowPresenter Setup(PyramidManager.PyramidData.RowData rowData, PyramidManager.PyramidData pyramidData,
        Action<int, bool> callback)
    {
        var rowLevels = ServiceLocator.Find<LevelManager>().GetRowLevelsOfPyramid(pyramidData.id, rowData.index);
        for (var i = 0; i < rowLevels.Count; i++)
        {
            // Both fields are assigned before use, so the struct needs no constructor.
            PyramidPresenter.State state;
            state.star = rowLevels[i].maxStar;
            state.isUnlocked = rowLevels[i].isUnlocked;
            var index = rowLevels[i].Index;
            // The callback is handed to every icon unchanged; it receives a level id and a
            // free-entry flag.
            Instantiate(levelNodeIconPrefab, content, false).Setup(rowLevels[i], state, index, callback);
        }

        return this;
    }
}
