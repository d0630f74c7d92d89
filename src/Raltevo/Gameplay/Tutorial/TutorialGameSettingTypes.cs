/*
 * Concrete tutorial settings, each applying one on/off switch to the game presenter. Each class
 * passes the presenter and flag to the TutorialGameSettings base. All but GameWinSetting forward
 * the flag unchanged to a matching presenter Set...Activeness method. The change is applied only
 * when Execute is called, so callers decide when and in what order settings take effect.
 * GameWinSetting instead uses the flag to choose between leaving the game scene and replacing the
 * presenter's win handling.
 */
namespace Raltevo.Gameplay.Tutorial
{
    public class CoinHudSetting : TutorialGameSettings
    {
        public CoinHudSetting(GamePresenter gamePresenter, bool isActive) : base(gamePresenter, isActive)
        {
        }

        public override void Execute()
        {
            gamePresenter.SetCoinHudActiveness(isActive);
        }
    }

    public class RewardControllerSetting : TutorialGameSettings
    {
        public RewardControllerSetting(GamePresenter gamePresenter, bool isActive) : base(gamePresenter, isActive)
        {
        }

        public override void Execute()
        {
            gamePresenter.SetRewardControllerActiveness(isActive);
        }
    }

    public class StreakRewardSetting : TutorialGameSettings
    {
        public StreakRewardSetting(GamePresenter gamePresenter, bool isActive) : base(gamePresenter, isActive)
        {
        }

        public override void Execute()
        {
            gamePresenter.SetStreakRewardActiveness(isActive);
        }
    }

    public class EndGameSetting : TutorialGameSettings
    {
        public EndGameSetting(GamePresenter gamePresenter, bool isActive) : base(gamePresenter, isActive)
        {
        }

        public override void Execute()
        {
            // Toggles end-of-game handling through the presenter, while GameWinSetting below
            // handles the win case with its own branching.
            gamePresenter.SetEndGameActiveness(isActive);
        }
    }

    public class WildCardSetting : TutorialGameSettings
    {
        public WildCardSetting(GamePresenter gamePresenter, bool isActive) : base(gamePresenter, isActive)
        {
        }

        public override void Execute()
        {
            gamePresenter.SetWildCardActiveness(isActive);
        }
    }

    public class DrawPileSetting : TutorialGameSettings
    {
        public DrawPileSetting(GamePresenter gamePresenter, bool isActive) : base(gamePresenter, isActive)
        {
        }

        public override void Execute()
        {
            gamePresenter.SetDrawPileActiveness(isActive);
        }
    }

    public class UndoGameSetting : TutorialGameSettings
    {
        public UndoGameSetting(GamePresenter gamePresenter, bool isActive) : base(gamePresenter, isActive)
        { }

        public override void Execute()
        {
            gamePresenter.SetUndoActiveness(isActive);
        }
    }

    public class GameWinSetting : TutorialGameSettings
    {
        public GameWinSetting(GamePresenter gamePresenter, bool isActive) : base(gamePresenter, isActive)
        { }

        public override void Execute()
        {
            // Here the flag picks a branch instead of being forwarded. True loads another scene at
            // once, and false keeps the current scene but registers a replacement win callback.
            if (isActive)
            {
                // The scene change goes through the located SceneLoadingManager, with
                // SceneName.Game and SceneName.MapSaga as arguments and null as the third. The
                // presenter is not touched in this branch.
                Norbevex.Foundation.Base.ServiceLocator.Find<SceneLoadingManager>().GoToScene(SceneName.Game, SceneName.MapSaga, null);
            }
            else
            {
                // The lambda looks up the EventManager only when the presenter invokes it, not at
                // registration. It then propagates TutorialStageClearedGameEvent with this setting
                // as the source.
                gamePresenter.OverwriteWin(() => { Norbevex.Foundation.Base.ServiceLocator.Find<Norbevex.Foundation.Base.EventManager>().Propagate(new Raltevo.Gameplay.Events.TutorialStageClearedGameEvent(), this); });
            }
        }
    }

    public class InGameSettingsButtonSetting : TutorialGameSettings
    {
        public InGameSettingsButtonSetting(GamePresenter gamePresenter, bool isActive) : base(gamePresenter, isActive)
        { }

        public override void Execute()
        {
            // Targets the in-game settings button, not the tutorial settings objects in this file.
            gamePresenter.SetSettingsButtonActiveness(isActive);
        }
    }
}
