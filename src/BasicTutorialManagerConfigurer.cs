using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

/// <summary>
/// Each tutorial of the first levels opens its suite when Play is pressed on its level, before the
/// game scene loads, so the suite's initializer page can set up that level.
/// </summary>
public class BasicTutorialManagerConfigurer : ScriptableConfiguration, Configurer<BasicTutorialManager>
{
    public List<LevelTutorial> levelTutorials;

    public void Configure(BasicTutorialManager entity)
    {
        foreach (LevelTutorial tutorial in levelTutorials)
        {
            entity.Register(new TutorialHandler(tutorial.id, tutorial.suite, new FtueContextCondition(tutorial.levelId),
                new BasicGameEventCondition(typeof(LevelPlayButtonPressedGameEvent))));
        }
    }

    public override void RegisterSelf(ConfigurationManager manager)
    {
        manager.Register<BasicTutorialManager>(this);
    }

    [Serializable]
    public class LevelTutorial
    {
        public string id;
        public TutorialSuite suite;
        public string levelId;
    }
}
