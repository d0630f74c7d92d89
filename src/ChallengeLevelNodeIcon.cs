/*
 * One level node on a challenge pyramid. Setup stores the level data, state, display index and
 * start callback. SetupPresent then clears the node and shows one of three states: completed with
 * its stars, open with a difficulty badge, or closed. Clicking an unlocked node opens the
 * level-start popup with that data and callback, then raises the info-open and tutorial events.
 */
using Norbevex.Foundation.Base;
using RTLTMPro;
using SeganX;
using System;
using UnityEngine;
using UnityEngine.UI;


public class ChallengeLevelNodeIcon : MonoBehaviour
{
    public GameObject openState;
    public GameObject completedState;
    public GameObject closeState;
    public Sprite openBg;
    public Sprite doneBg;
    public Sprite lastLevelBg;
    public Image background;

    public GameObject[] starGameObjects;
    public GameObject[] difficultyImages;
    public RTLTextMeshPro levelIndexLabel;

    int levelId;
    public int levelIndex;
    PyramidPresenter.State state;
    Action<int, bool> callback;
    LevelManager.LevelData levelData;
    int levelDifficulty;
    
    public ChallengeLevelNodeIcon Setup(LevelManager.LevelData levelData, PyramidPresenter.State state, int levelIndex, Action<int, bool> callback) {
        levelId = levelData.config.id;
        this.levelIndex = levelIndex;
        this.state = state;
        this.callback = callback;
        this.levelData = levelData;
        // Clamped into 1..3 so that difficultyImages[levelDifficulty - 1] stays within indices
        // 0..2, e.g. 5 becomes 3 and 0 becomes 1.
        levelDifficulty = Mathf.Clamp(levelData.config.difficultyPresenter, 1, 3);
        SetupPresent();
        return this;
    }

    void SetupPresent() {
        levelIndexLabel.text = levelIndex.ToString();
        // Resets the background and hides every state, star and badge, so a reused node keeps
        // nothing from its previous setup.
        Clear();

        if (state.star > 0) {
            background.sprite = doneBg;
            if (levelData.Index == 15) {
                background.sprite = lastLevelBg;
            }
            completedState.SetActive(true);
            // Lights the first state.star entries, so starGameObjects must hold at least that
            // many; e.g. 3 stars use indices 0..2.
            for (var i = 0; i < state.star; i++) {
                starGameObjects[i].SetActive(true);
            }
        }
        else if (state.isUnlocked) {
            if (levelData.Index == 15) {
                background.sprite = lastLevelBg;
            }
            openState.SetActive(true);
            difficultyImages[levelDifficulty - 1].SetActive(true);
        }
        else
            closeState.SetActive(true);
    }

    public void Clear() {
        background.sprite = openBg;
        completedState.SetActive(false);
        openState.SetActive(false);
        closeState.SetActive(false);
        foreach (var star in starGameObjects)
            star.SetActive(false);
        foreach (var difficultyImage in difficultyImages)
            difficultyImage.SetActive(false);
    }

    public void SetLevelIndex(int levelIndex) {
        this.levelIndex = levelIndex;
        levelIndexLabel.text = levelIndex.ToString();
    }

    public void OnClick() {
        if (!state.isUnlocked)
            return;
        
        // The popup receives the zero-based difficulty, levelDifficulty - 1, rather than the
        // clamped 1..3 value stored here.
        ServiceLocator
            .Find<UIManager>()
            .OpenPopup<Popup_ChallengeLevelStart>()
            .Setup(levelData, levelDifficulty - 1, levelId, levelIndex, state.star, callback);
        ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        ServiceLocator.Find<EventManager>().Propagate(new MatchInfoOpenEvent(levelData.config.id, "button", "core_challenge"), this);
        ServiceLocator.Find<EventManager>().Propagate(new TutorialStep("ClickLevelNode", 0), this);
    }
}
