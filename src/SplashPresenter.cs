/*
 * Runs the splash scene. Start sets the UI camera, runs the startup action and begins loading
 * "MapSaga" with activation held back. Update adds up the elapsed time. EndSplashWithDelay, which
 * depends on Start having run, keeps the splash on screen for at least MIN_TIME seconds, then
 * sends SplashSceneFinishedGameEvent and lets the loaded scene activate.
 */
using System;
using Raltevo.Gameplay.Events;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using SeganX;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashPresenter : MonoBehaviour {
	/// <summary>
	/// Static, so the static EndSplashWithDelay can release the scene that Start began loading.
	/// </summary>
	private static AsyncOperation sceneLoadingOperation;
	/// <summary>
	/// The default empty delegate lets Start run without a startup action; SetStartUpAction must be
	/// called before Start for its action to run.
	/// </summary>
	private static Action onStartAction = delegate { };
	private static bool shouldAutoTransitToGame = true;
	private const float MIN_TIME = 3f;
	/// <summary>
	/// Seconds counted by Update since the splash began.
	/// </summary>
	private static float timer;
	private static Action onSplashFinished;

	void Start() {
		ServiceLocator.Find<UIManager>().SetCamera(Camera.main);
		onStartAction();
		onSplashFinished = () => { ServiceLocator.Find<EventManager>().Propagate(new SplashSceneFinishedGameEvent(), this); };
		sceneLoadingOperation = SceneManager.LoadSceneAsync("MapSaga");
		// The load keeps going in the background but the scene does not switch until GoToNextScene
		// sets this back to true.
		sceneLoadingOperation.allowSceneActivation = false;
	}

	public static void SetStartUpAction(Action onStartAction) {
		SplashPresenter.onStartAction = onStartAction;
	}

	public static void EndSplashWithDelay() {
		// Waits for the remaining time, for example 1.2 seconds elapsed gives a 1.8 second delay;
		// at 3 seconds or more the switch happens immediately.
		if (timer < MIN_TIME) {
			ServiceLocator.Find<UnityClock>().Schedule(MIN_TIME - timer, GoToNextScene);
		}
		else {
			GoToNextScene();
		}
	}

	private static void GoToNextScene() {
		// The finish event goes out before activation is allowed.
		onSplashFinished();
		sceneLoadingOperation.allowSceneActivation = true;
	}

	public static void DisableAutoTransitionToGameScene() {
		shouldAutoTransitToGame = false;
	}

	void Update() {
		timer += Time.deltaTime;
	}
}
