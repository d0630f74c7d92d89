/*
 * Horizontal pager over the challenge pyramids built on a small, recycled pool of panel
 * RectTransforms. As the strip is dragged, Update moves the panel that passed one load point to
 * the other end and calls OnLoadPyramid to fill it with the pyramid index now in that slot. Setup
 * counts the pyramids, picks the starting pyramid and fills the pool from pyramid 1. Drags and the
 * arrow methods change currentPyramidIndex, and whenever no drag is active Update eases the strip
 * toward that pyramid's offset.
 */
using System;
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using SeganX;
using UnityEngine;

public class ChallengePyramidSlider : MonoBehaviour
{
    public float changeChapterSensitivity = 100;
    public List<RectTransform> pyramidPoolItems;
    public RectTransform sliderOffset;
    public float pyramidWidth = 1025;
    public Transform loadPoint1;
    public Transform loadPoint2;
    public GameObject leftArrow;
    public GameObject RightArrow;


    #region Neccesary variables
    
    /// <summary>
    /// One-based index of the pyramid shown in the leftmost pooled panel.
    /// </summary>
    int levelLoadedIndex = 1;
    public Action<int, PyramidPresenter> OnLoadPyramid;
    Dictionary<RectTransform, PyramidPresenter> pyramidPoolDictionary;

    Vector3 screenPoint;
    Vector3 offset;
    Vector3 startPositon;

    RectTransform rectTransform;

    bool isDraging;
    int numberOfPyramids;
    int lastUnlockedPyramid;
    int currentPyramidIndex;
    #endregion

    public ChallengePyramidSlider Setup(Action<int, PyramidPresenter> onLoadPyramid) {
        OnLoadPyramid = onLoadPyramid;
        var pyramidManager = ServiceLocator.Find<PyramidManager>();
        numberOfPyramids = pyramidManager.NumberOfPyramids();
        lastUnlockedPyramid = pyramidManager.LastUnlockedPyramid().Index;
        rectTransform = GetComponent<RectTransform>();
        pyramidPoolDictionary = new Dictionary<RectTransform, PyramidPresenter>(3);

        // When the blackboard shows a row passed, next level or retry, the last played pyramid is
        // reopened; otherwise the first unfinished one is shown.
        if (!CheckBlackboard())
            currentPyramidIndex = pyramidManager.FirstUnfinishedPyramid().Index;

        for (var i = 0; i < pyramidPoolItems.Count; i++) {
            pyramidPoolDictionary.Add(pyramidPoolItems[i] ,pyramidPoolItems[i].gameObject.GetComponent<PyramidPresenter>());
            // Pool panel i first shows pyramid i + 1, e.g. three panels load pyramids 1, 2 and 3.
            OnLoadPyramid(i + 1, pyramidPoolDictionary[pyramidPoolItems[i]]);
        }

        return this;
    }

    private bool CheckBlackboard() {
        PyramidManager pyramidManager = ServiceLocator.Find<PyramidManager>();
        BlackboardManager blackboardManager = ServiceLocator.Find<BlackboardManager>();

        if (blackboardManager.Has(new RowPassed()) ||
            blackboardManager.Has(new NextLevel()) ||
            blackboardManager.Has(new RetryLevel())) {

            var lastPlayedPyramidId = pyramidManager.LastPlayedPyramid();
            currentPyramidIndex = pyramidManager.GetPyramidDataById(lastPlayedPyramidId).Index;
            return true;
        }

        return false;
    }

    #region OnDragEvents
    public void OnBeginDrag() {
        startPositon = Input.mousePosition;
        screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        // The gap between strip and pointer in world space is stored so that OnDrag keeps it and
        // the strip does not jump under the pointer.
        offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
        isDraging = true;
    }

    public void OnEndDrag() {
        isDraging = false;
        var curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        var curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
        var movementAmount = Input.mousePosition - startPositon;

        // Thresholds are in screen pixels. A drag to the right beyond changeChapterSensitivity
        // goes to the previous pyramid, and one to the left goes to the next; shorter drags just
        // let Update ease back.
        if (movementAmount.x > changeChapterSensitivity) {
            MoveLeft();
        } else if (movementAmount.x < -changeChapterSensitivity) {
            MoveRight();
        }
    }

    public void OnDrag() {
        var curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
        var curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
        curPosition.y = transform.position.y;
        transform.position = curPosition;
    }
    #endregion

    void Update() {
        // If the last panel has passed loadPoint2, the strip has moved right, and when earlier
        // pyramids remain that panel is moved to the front and loads the new leftmost index.
        if (pyramidPoolItems[pyramidPoolItems.Count - 1].transform.position.x > loadPoint2.transform.position.x) {

            if (levelLoadedIndex > 1) {
                levelLoadedIndex--;

                // The jump is pyramidWidth times the pool size, which places the panel one slot
                // left of the old front, e.g. 1025 × 3 = 3075 units.
                pyramidPoolItems[pyramidPoolItems.Count - 1].anchoredPosition -= new Vector2(pyramidWidth * pyramidPoolItems.Count, 0);
                var panel = pyramidPoolItems[pyramidPoolItems.Count - 1];
                pyramidPoolItems.Insert(0, panel);
                pyramidPoolItems.RemoveAt(pyramidPoolItems.Count - 1);

                OnLoadPyramid(levelLoadedIndex, pyramidPoolDictionary[panel]);
            }
        }
        else if (pyramidPoolItems[0].transform.position.x < loadPoint1.transform.position.x && levelLoadedIndex < numberOfPyramids - 2) {

            // Advancing stops once levelLoadedIndex reaches numberOfPyramids - 2, so the rightmost
            // load, levelLoadedIndex + 2, never passes the last pyramid; e.g. with 5 pyramids it
            // stops at 3, with 3..5 loaded.
            levelLoadedIndex++;

            pyramidPoolItems[0].anchoredPosition += new Vector2(pyramidWidth * pyramidPoolItems.Count, 0);
            var panel = pyramidPoolItems[0];
            pyramidPoolItems.Add(panel);
            pyramidPoolItems.RemoveAt(0);

            OnLoadPyramid(levelLoadedIndex + 2, pyramidPoolDictionary[panel]);
        }

        if (!isDraging) {
            // Target offset for the current pyramid, e.g. index 2 with width 1025 gives -2050.
            // Each frame covers a Time.deltaTime * 5 fraction of the gap and stops within 20 units
            // instead of landing exactly; y is reset to 0.
            var exposedChunck = -1 * currentPyramidIndex * pyramidWidth;
            if (Mathf.Abs(rectTransform.anchoredPosition.x - exposedChunck) > 20) {
                var moveAmount = Mathf.Lerp(rectTransform.anchoredPosition.x, exposedChunck, Time.deltaTime * 5);
                rectTransform.anchoredPosition = new Vector2(moveAmount, 0);
            }
        }
    }

    #region Arraows interactions
    public void MoveLeft() {
        currentPyramidIndex--;
        // Clamped to 1..lastUnlockedPyramid, so it never drops below the first pyramid or passes
        // the last unlocked one.
        currentPyramidIndex = Mathf.Clamp(currentPyramidIndex, 1, lastUnlockedPyramid);
        CheckArrows();
    }

    public void MoveRight() {
        // At the last unlocked pyramid a message popup is shown instead of advancing.
        if (currentPyramidIndex == lastUnlockedPyramid) {
            ServiceLocator.Find<UIManager>().OpenPopup<Popup_Message>().Setup("مراحل بعدی با اتمام  \n خانه\u200Cهای نقشه باز می\u200Cشوند.", null);
        } else {
            currentPyramidIndex++;
            currentPyramidIndex = Mathf.Clamp(currentPyramidIndex, 1, lastUnlockedPyramid);
        }


        CheckArrows();

    }

    void CheckArrows() {
        // The left arrow hides at the first pyramid. The right arrow hides only at the last
        // pyramid overall, so at a locked boundary it stays visible and leads to the message
        // popup.
        if (currentPyramidIndex == 0 || currentPyramidIndex == 1)
            leftArrow.SetActive(false);
        else
            leftArrow.SetActive(true);

        if (currentPyramidIndex == numberOfPyramids)
            RightArrow.SetActive(false);
        else
            RightArrow.SetActive(true);
    }

    #endregion
}
