/*
 * Builds the challenge hub. It instantiates one pyramid presenter per pyramid from PyramidManager
 * under content, indexes them by pyramid id, and bounds a horizontal snap scroller at the first
 * locked pyramid. On start it scrolls to one of two places. If the blackboard holds a row,
 * pyramid, next-level or retry marker, it goes to the last played pyramid; otherwise it goes to
 * the first unfinished one. Each snap makes that pyramid and its chunk current and toggles the
 * arrow buttons. The right arrow refuses to move into a locked pyramid.
 */
using System.Collections.Generic;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using SeganX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class HubPresenter : MonoBehaviour
{
    public PyramidPresenter pyramidPrefab;

    public HorizontalScrollSnap horizontalScrollSnap;

    public RectTransform content;

    public ChallengeHudPresenter challengeHudPresenter;

    public Button leftButton;

    public Button rightButton;

    private PyramidManager.PyramidData currentPyramid;

    private PyramidManager pyramidManager;

    /// <summary>
    /// Keyed by pyramid id rather than by Index, so CheckBlackboard can highlight the last played
    /// pyramid straight from its id.
    /// </summary>
    private Dictionary<int, PyramidPresenter> pyramidPresenters;

    private void Awake()
    {
        ServiceLocator.Find<UIManager>().SetCamera(Camera.main);
        ServiceLocator.Find<AdjustAnalyticsManager>().SetIsChallenge();
    }

    private void Start()
    {
        pyramidManager = ServiceLocator.Find<PyramidManager>();
        // Start is handed to each presenter as its callback; clearing the children first means a
        // repeated run rebuilds the row instead of appending to it.
        content.RemoveChildren();
        List<PyramidManager.PyramidData> allPyramids = pyramidManager.GetAllData();
        int count = allPyramids.Count;
        pyramidPresenters = new Dictionary<int, PyramidPresenter>(count);
        for (int i = 0; i < count; i++)
        {
            PyramidPresenter presenter = Instantiate(pyramidPrefab, content).Setup(allPyramids[i], Start);
            pyramidPresenters.Add(allPyramids[i].id, presenter);
        }

        challengeHudPresenter.Setup();

        List<PyramidManager.PyramidData> lockedPyramids = allPyramids.FindAll(x => !x.isUnlocked);
        // Upper bound for the scroller: the lowest Index among locked pyramids, or the pyramid
        // count when none is locked. For example, with Index 4 and 5 locked it is 4.
        int lastIndex;
        if (lockedPyramids.Count == 0)
            lastIndex = allPyramids.Count;
        else
            lastIndex = MonoEx.FindMin(lockedPyramids, x => x.Index).Index;

        horizontalScrollSnap.Setup(0, lastIndex, Highlight, SnapTo);

        if (!CheckBlackboard())
        {
            // Scroll positions are zero-based while pyramid Index starts at 1, hence the minus
            // one; SnapTo adds it back.
            horizontalScrollSnap.GoToIndexImmediately(pyramidManager.FirstUnfinishedPyramid().Index - 1);
            ServiceLocator.Find<EventManager>().Propagate(new MapOpenEvent("challenge", 1, "button"), this);
        }

        // Sent on both paths, after the initial scroll position has been set.
        ServiceLocator.Find<EventManager>().Propagate(new SceneLoadingFinished(), this);
    }

    private void Highlight(int currentIndex, int previousIndex)
    {
    }

    private void SnapTo(int index)
    {
        // Maps the zero-based scroll position back to pyramid Index, so position 2 selects Index
        // 3. It also stores the result for OnClickRightButton.
        currentPyramid = pyramidManager.GetPyramidDataByIndex(index + 1);
        pyramidManager.SetCurrentPyramid(currentPyramid.id);
        ServiceLocator.Find<ChunkManager>().SetCurrentChunk(currentPyramid.ChunkId);
        // The left arrow hides on the first item and the right arrow on the last child of content.
        leftButton.gameObject.SetActive(index > 0);
        rightButton.gameObject.SetActive(index < content.childCount - 1);
        ServiceLocator.Find<EventManager>().Propagate(new HubOpened(), this);
    }

    public void OnClickLeftButton()
    {
        horizontalScrollSnap.PreviousItem();
    }

    public void OnClickRightButton()
    {
        // Relies on SnapTo having already set currentPyramid; the next Index is checked before
        // moving, so the scroller never moves onto a locked pyramid this way.
        if (!pyramidManager.GetPyramidDataByIndex(currentPyramid.Index + 1).isUnlocked)
        {
            ShowLockedMessage();
            return;
        }

        horizontalScrollSnap.NextItem();
    }

    private void ShowLockedMessage()
    {
        ServiceLocator.Find<UIManager>().OpenPopup<Popup_Message>()
            .Setup("مراحل بعدی با اتمام  \n خانه\u200Cهای نقشه باز می\u200Cشوند.", null);
    }

    private bool CheckBlackboard()
    {
        BlackboardManager blackboard = ServiceLocator.Find<BlackboardManager>();
        // Any one of these markers sends the hub back to the last played pyramid instead of the
        // first unfinished one.
        if (blackboard.Has(new RowPassed()) || blackboard.Has(new PyramidPassed()) ||
            blackboard.Has(new NextLevel()) || blackboard.Has(new RetryLevel()))
        {
            int lastPlayedId = pyramidManager.LastPlayedPyramid();
            horizontalScrollSnap.GoToIndexImmediately(pyramidManager.GetPyramidDataById(lastPlayedId).Index - 1);
            pyramidPresenters[lastPlayedId].Highlight();
            return true;
        }

        return false;
    }

    private void LateUpdate()
    {
        // Escape is ignored while any popup is open, so only a bare hub returns to the map.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (ServiceLocator.Find<UIManager>().CurrentPopup != null)
                return;
            challengeHudPresenter.GoToMap();
        }
    }

    private void OnApplicationQuit()
    {
        ServiceLocator.Find<PersistentDataManager>().Save();
    }
}
