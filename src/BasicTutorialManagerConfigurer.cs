using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Unity.Configuration;

/// <summary>
/// Each tutorial opens its suite on the game event it names when the context condition it names
/// holds for its level id. The first levels' tutorials open when Play is pressed on their level,
/// before the game scene loads, so the suite's initializer page can set up that level.
/// </summary>
public class BasicTutorialManagerConfigurer : ScriptableConfiguration, Configurer<BasicTutorialManager>
{
    public List<LevelTutorial> levelTutorials;

    public void Configure(BasicTutorialManager entity)
    {
        foreach (LevelTutorial tutorial in levelTutorials)
        {
            var context = (GameContexCondition)Activator.CreateInstance(Type.GetType(tutorial.contextCondition), tutorial.levelId);
            entity.Register(new TutorialHandler(tutorial.id, tutorial.suite, context, new BasicGameEventCondition(Type.GetType(tutorial.triggerEvent))));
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
        public string triggerEvent;
        public string contextCondition;
    }
}
