/*
 * Loading popup that loads the next scene asynchronously, shows its progress on a bar, and closes
 * itself when a SceneLoadingFinished event arrives. The scene index and start action are static
 * and are set before the popup opens. Start begins the load and runs the action, Update feeds
 * progress to the bar, and OnDestroy resets the action and operation for the next use.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Norbevex.Foundation.Base;
using SeganX;

public class Popup_LoadingScene : UIState, EventListener {
    [SerializeField]
    private float minTime = 3f;

    /// <summary>
    /// Static so values set before the popup exists reach the instance that opens.
    /// </summary>
    private static int _previousSceneName, _nextSceneName;
    private static System.Action _onStartAction = () => {};
    private static AsyncOperation _sceneLoadingOperation;
    private static float _timer;
    [SerializeField]
    private FillingBarIcon fillingBarIcon;

    private void Awake() {
        ServiceLocator.Find<EventManager>().Register(this);
    }

    private void Start() {
        StartCoroutine(LoadNextScene());
        _onStartAction();
    }

    /// <summary>
    /// Holds activation until progress reaches 0.9, where Unity stops reporting progress while
    /// allowSceneActivation is false, and then lets the scene switch in.
    /// </summary>
    private IEnumerator LoadNextScene() {
        _sceneLoadingOperation = SceneManager.LoadSceneAsync(_nextSceneName);
        _sceneLoadingOperation.allowSceneActivation = false;
        while (_sceneLoadingOperation.progress < 0.9f) {
            yield return null;
        }
        _sceneLoadingOperation.allowSceneActivation = true;
    }

    public static void SetPreviousSceneName(int previousSceneName) {
        _previousSceneName = previousSceneName;
    }

    public static void SetNextSceneName(int nextSceneName) {
        _nextSceneName = nextSceneName;
    }

    public static void SetOnStartAction(System.Action onStartAction) {
        _onStartAction = onStartAction;
    }

    private void DisableLoading() {
        base.Back();
    }

    /// <summary>
    /// Ignores back requests, so the popup closes only through DisableLoading when the finish event
    /// arrives.
    /// </summary>
    public override void Back() {}

    private void Update() {
        _timer += Time.deltaTime;
        if (_sceneLoadingOperation != null) {
            fillingBarIcon.FillTo(_sceneLoadingOperation.progress);
        }
    }

    private void OnDestroy() {
        ServiceLocator.Find<EventManager>().UnRegister(this);
        _onStartAction = () => {};
        _sceneLoadingOperation = null;
    }

    public void OnEvent(GameEvent evt, object sender) {
        switch (evt) {
            case SceneLoadingFinished _: {
                DisableLoading();
                break;
            }
        }
    }
}
