/*
 * Starts a scene change in one of two ways chosen by loadingType, storing the scene values as ints
 * through static setters before anything loads.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using TMPro;
using Norbevex.Foundation.Base;
using SeganX;

public class SceneLoadingManager : MonoBehaviour, Service {
    public LoadingType loadingType;

    /// <summary>
    /// onStartAction runs immediately, before loading begins, and is not handed to either loading
    /// screen.
    /// </summary>
    public void GoToScene(SceneName previousScene, SceneName nextScene, System.Action onStartAction = null) {
        onStartAction?.Invoke();
        LoadScene(previousScene, nextScene);
    }

    private void LoadScene(SceneName previousScene, SceneName nextScene) {
        switch (loadingType) {
            case LoadingType.Scene: {
                LoadingScene.SetPreviousSceneName((int)previousScene);
                LoadingScene.SetNextSceneName((int)nextScene);
                // Loads the scene at build index 5 synchronously, after both indexes are stored.
                SceneManager.LoadScene(5);
                break;
            }
            case LoadingType.Popup: {
                Popup_LoadingScene.SetPreviousSceneName((int)previousScene);
                Popup_LoadingScene.SetNextSceneName((int)nextScene);
                // The popup's Start reads the stored next-scene index to begin the async load.
                ServiceLocator.Find<UIManager>().OpenPopup<Popup_LoadingScene>();
                break;
            }
        }
    }

}
