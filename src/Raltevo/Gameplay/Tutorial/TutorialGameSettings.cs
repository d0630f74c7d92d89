/*
 * Abstract base for tutorial settings: it fixes a GamePresenter and an active flag at construction
 * and leaves Execute to subclasses.
 */
namespace Raltevo.Gameplay.Tutorial
{
    public abstract class TutorialGameSettings
    {
        protected readonly GamePresenter gamePresenter;
        protected readonly bool isActive;

        protected TutorialGameSettings(GamePresenter gamePresenter, bool isActive)
        {
            this.gamePresenter = gamePresenter;
            this.isActive = isActive;
        }

        public abstract void Execute();
    }
}
