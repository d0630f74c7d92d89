/*
 * Loading screen that survives scene loads. Static setters choose the next scene's build index and
 * a start action before this scene starts. Start begins the async load and runs the action, Update
 * mirrors load progress on the bar, and a SceneLoadingFinished event destroys the object, which
 * resets the static action and operation.
 */
using System.Collections;
using Norbevex.Foundation.Base;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingScene : UnityEngine.MonoBehaviour, Norbevex.Foundation.Base.EventListener
{
	/// <summary>
	/// Starts as an empty delegate so Start can call it without a null check; OnDestroy puts it
	/// back.
	/// </summary>
	private static System.Action _onStartAction = delegate
	{
	};

	private static int _previousSceneName;

	private static int _nextSceneName;

	private static UnityEngine.AsyncOperation _sceneLoadingOperation;

	private static float _timer;

	[UnityEngine.SerializeField]
	private float minTime = 3f;

	[UnityEngine.SerializeField]
	private FillingBarIcon fillingBarIcon;

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		ServiceLocator.Find<EventManager>().Register(this);
	}

	private void Start()
	{
		StartCoroutine(LoadNextScene());
		_onStartAction();
	}

	private System.Collections.IEnumerator LoadNextScene()
	{
		_sceneLoadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_nextSceneName);
		// While activation is held, progress stops at 0.9; the loop waits for that point and then
		// lets the scene switch.
		_sceneLoadingOperation.allowSceneActivation = false;
		while (_sceneLoadingOperation.progress < 0.9f)
		{
			yield return null;
		}
		_sceneLoadingOperation.allowSceneActivation = true;
	}

	public static void SetPreviousSceneName(int previousSceneName)
	{
		_previousSceneName = previousSceneName;
	}

	public static void SetNextSceneName(int nextSceneName)
	{
		_nextSceneName = nextSceneName;
	}

	public static void SetOnStartAction(System.Action onStartAction)
	{
		_onStartAction = onStartAction;
	}

	private void Update()
	{
		_timer += UnityEngine.Time.deltaTime;
		// Load progress holds near 0.9 until activation, so the bar sits short of full until then;
		// each call starts a new short fill tween.
		fillingBarIcon.FillTo(_sceneLoadingOperation.progress);
	}

	private void OnDestroy()
	{
		ServiceLocator.Find<EventManager>().UnRegister(this);
		_onStartAction = delegate
		{
		};
		_sceneLoadingOperation = null;
	}

	public void OnEvent(GameEvent evt, object sender)
	{
		if (evt is SceneLoadingFinished)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
