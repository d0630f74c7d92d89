/*
 * Decides when to offer a rate prompt. The manager only listens for events if, at construction,
 * the game is unrated and the prompt has been deferred at most three times. A won level finish
 * beyond the first level of chunk 2 then posts a RateUs flag to the blackboard.
 * CheckForRateUsPresentation later opens the popup when that flag is present, consumes it, and
 * saves the answer in PlayerPrefs. After one answer, no further flag is posted in this session.
 */
using System.Linq;
using Norbevex.Foundation.Base;
using SeganX;
using UnityEngine;

public class RateUsManager : Service, EventListener
{
    private bool isRateUsSeenInSession;
    private int rateUsLaterNumber;

    public RateUsManager()
    {
        rateUsLaterNumber = RateUsLaterNumber();
        // For example, 3 earlier deferrals still register, while 4 mean no events are received for
        // the whole run.
        if (!IsGameRated() && rateUsLaterNumber <= 3)
        {
            ServiceLocator.Find<EventManager>().Register(this);
        }
    }

    public void OnEvent(GameEvent evt, object sender)
    {
        if (isRateUsSeenInSession)
        {
            return;
        }

        if (evt is LevelFinishGameEvent levelFinishGameEvent)
        {
            CheckForRateUsByStageFinish(levelFinishGameEvent);
        }
    }

    private void CheckForRateUsByStageFinish(LevelFinishGameEvent evt)
    {
        var levelData = ServiceLocator.Find<LevelManager>().CurrentLevel();
        var firstLevelOfChunk2 = ServiceLocator.Find<LevelManager>().GetChunkLevelsSortedByIndex(2).First();
        // The current level's id must be strictly greater than the id of that chunk's first level,
        // so finishing that first level itself does not count.
        if (levelData.id > firstLevelOfChunk2.id && evt.isWon)
        {
            ServiceLocator.Find<BlackboardManager>().Add(new RateUs());
        }
    }

    public void CheckForRateUsPresentation(System.Action onFinished)
    {
        if (ServiceLocator.Find<BlackboardManager>().Has(new RateUs()))
        {
            ServiceLocator.Find<UIManager>().OpenPopup<Popup_RateUs>().Setup((status) =>
            {
                RateUsResult(status);
                onFinished();
            });
            // The flag is consumed as soon as the popup opens. onFinished then runs only when the
            // popup reports a result.
            ServiceLocator.Find<BlackboardManager>().Consume(new RateUs());
        }
        else
        {
            onFinished();
        }
    }

    private int RateUsLaterNumber()
    {
        return PlayerPrefs.GetInt("RateUsLaterNumber", 0);
    }

    private bool IsGameRated()
    {
        if (PlayerPrefs.GetInt("RateUsStatus", 0) == 1)
        {
            return true;
        }

        return false;
    }

    private void RateUsResult(bool status)
    {
        isRateUsSeenInSession = true;
        if (status)
        {
            PlayerPrefs.SetInt("RateUsStatus", 1);
        }
        else
        {
            // A deferral raises the saved count, so the threshold in the constructor applies from
            // the next construction.
            rateUsLaterNumber++;
            PlayerPrefs.SetInt("RateUsLaterNumber", rateUsLaterNumber);
        }
    }

    ~RateUsManager()
    {
        ServiceLocator.Find<EventManager>().UnRegister(this);
    }
}
