/*
 * Saves and restores PyramidManager's progress under the name "PyramidManager". DataToSave copies
 * each pyramid's flags and row data, plus the last and max played pyramid, into a Data. Load feeds
 * a Data back through InitData, UpdatePyramidData for each pyramid, and the two setters.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Init runs last because it unlocks pyramids and rows from the restored progress.
/// </summary>
public class PyramidManagerPersistentLoader : PlayerPrefsPersistentDataLoader<PyramidManagerPersistentLoader.Data>
{
    private readonly PyramidManager manager;

    public PyramidManagerPersistentLoader(PyramidManager pyramidManager) : base("PyramidManager")
    {
        manager = pyramidManager;
    }

    protected override void Load(Data data)
    {
        // With nothing saved, an empty Data still goes through InitData and Init, with no pyramid
        // updates and 0 as the last and max played pyramid.
        data = data ?? new Data();
        manager.InitData();
        foreach (var pyramid in data.pyramids)
        {
            manager.UpdatePyramidData(pyramid.id, pyramid.isUnlocked, pyramid.isOpened, pyramid.isPassed, pyramid.isFinished, pyramid.rowData);
        }
        manager.SetLastPlayedPyramid(data.lastPlayedPyramid);
        manager.SetMaxPlayerPyramid(data.maxPlayedPyramid);
        manager.Init();
    }

    protected override Data DataToSave()
    {
        var data = new Data { lastPlayedPyramid = manager.LastPlayedPyramid(), maxPlayedPyramid = manager.MaxPlayedPyramid() };
        foreach (var pyramid in manager.GetAllData())
        {
            // rowData is assigned by reference, so the saved entry holds the manager's own list
            // rather than a copy.
            data.pyramids.Add(new Pyramid
            {
                id = pyramid.id,
                isUnlocked = pyramid.isUnlocked,
                isOpened = pyramid.isOpened,
                isPassed = pyramid.isPassed,
                isFinished = pyramid.isFinished,
                rowData = pyramid.rowData
            });
        }
        return data;
    }

    [Serializable]
    public class Data
    {
        /// <summary>
        /// The list starts out empty, so Load can loop over the pyramids of a new Data.
        /// </summary>
        public List<Pyramid> pyramids = new List<Pyramid>();
        public int lastPlayedPyramid;
        public int maxPlayedPyramid;
    }

    [Serializable]
    public class Pyramid
    {
        public int id;
        public bool isUnlocked;
        public bool isOpened;
        public bool isPassed;
        public bool isFinished;
        public List<PyramidManager.PyramidData.RowData> rowData;
    }
}
