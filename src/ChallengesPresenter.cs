/*
 * Challenge-map scene root. It points the UI manager at the main camera, then sets up the pyramid
 * slider with a load callback and the HUD. Escape goes back to the map only when no popup is open.
 */
using Norbevex.Foundation.Base;
using SeganX;
using UnityEngine;

public class ChallengesPresenter : MonoBehaviour {
    public ChallengePyramidSlider challengePyramidSlider;
    public ChallengeHudPresenter challengeHudPresenter;
    public RectTransform coinIcon;

    private readonly UiActionQueueManager uiActionQueueManager = new UiActionQueueManager();

    PyramidManager pyramidManager;

    void Awake() {
        ServiceLocator.Find<UIManager>().SetCamera(Camera.main);
    }

    public void Start() {
        pyramidManager = ServiceLocator.Find<PyramidManager>();
        SetupSlider();
        challengeHudPresenter.Setup();
    }

    void SetupSlider() {
        challengePyramidSlider.Setup(OnLoadPyramid);
    }

    void OnLoadPyramid(int pyramidIndex, PyramidPresenter pyramidPresenter) {
        var pyramidData = pyramidManager.GetPyramidDataByIndex(pyramidIndex);
        // Locked pyramids are skipped. Each unlocked pyramid that loads makes itself and its chunk
        // current, so the last unlocked one loaded wins.
        if (!pyramidData.isUnlocked)
            return;

        ServiceLocator.Find<ChunkManager>().GetChunkDataById(pyramidData.ChunkId);
        pyramidManager.SetCurrentPyramid(pyramidData.id);
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(pyramidData.ChunkId);
    }

    private void LateUpdate() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (ServiceLocator.Find<UIManager>().CurrentPopup != null)
                return;
            challengeHudPresenter.GoToMap();
        }
    }
}
