using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.PersistentData;

/// <summary>
/// Keeps the ids of the completed tutorials, so a registered tutorial with a stored id is marked
/// completed again and never shown twice.
/// </summary>
public class TutorialManagerPersistentLoader : PlayerPrefsPersistentDataLoader<TutorialManagerPersistentLoader.Data>
{
    private readonly TutorialManager manager;

    public TutorialManagerPersistentLoader(TutorialManager tutorialManager) : base("TutorialManager")
    {
        manager = tutorialManager;
    }

    protected override void Load(Data data)
    {
        if (data == null)
        {
            return;
        }

        foreach (TutorialHandler tutorial in manager.RegisteredTutorials())
        {
            if (data.completedTutorialIds.Contains(tutorial.ID()))
            {
                manager.MarkAsCompleted(tutorial);
            }
        }
    }

    protected override Data DataToSave()
    {
        var data = new Data();
        foreach (TutorialHandler tutorial in manager.CompletedTutorials())
        {
            data.completedTutorialIds.Add(tutorial.ID());
        }
        return data;
    }

    [Serializable]
    public class Data
    {
        public List<string> completedTutorialIds = new List<string>();
    }
}
