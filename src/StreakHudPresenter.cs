/*
 * Draws the streak progress as a row of dots and an icon for the current streak reward, reading
 * both from a StreakController. Init stores the controller. Setup then rebuilds one default dot
 * per required step, resets the index and picks the icon. IncreaseStreak colours the dot at
 * currentIndex by card colour and moves on, DecreaseStreak steps back and clears that dot,
 * ResetStreak clears them all, and SetStreak replays a saved stack of streak entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StreakHudPresenter : MonoBehaviour
{
    [System.Serializable]
    public struct StreakRewardIcon
    {
        [System.Serializable]
        public enum Type
        {
            Card,
            Coin,
        }

        public Type   type;
        public Sprite icon;
    }

    public RectTransform dotContainerContent;

    public StreakHudDotItemIcon dotItemPrefab;

    public Image currentStreakRewardIcon;

    private List<StreakHudDotItemIcon> presenters;

    private int currentIndex;

    /// <summary>
    /// StreakRewardIcon has a value type, so a missing entry comes back from Find as default, with
    /// a null icon.
    /// </summary>
    public List<StreakRewardIcon> streakRewardIcons;

    private StreakController streakController;

    public StreakHudPresenter Init(StreakController streakController)
    {
        this.streakController = streakController;
        return this;
    }

    public StreakHudPresenter Setup()
    {
        dotContainerContent.RemoveChildren(1);

        presenters   = new List<StreakHudDotItemIcon>();
        currentIndex = 0;

        SetupDotContainers();
        SetIcon();
        return this;
    }

    private void SetupDotContainers()
    {
        // One dot is made per step the current streak requires, for example four dots for a
        // four-step streak.
        for (int i = 0; i < streakController.currentStreak.RequiredAmount(); i++)
        {
            var presenter = Instantiate(dotItemPrefab, dotContainerContent, false).Init();
            presenter.gameObject.SetActive(true);
            presenters.Add(presenter);
        }
    }

    public void SetIcon()
    {
        // Both card-reward streak types share the Card icon. For any other streak type, the sprite
        // is left unchanged.
        if (streakController.currentStreak is StreakReward_4_1xCard || streakController.currentStreak is StreakReward_5_3xCards)
        {
            currentStreakRewardIcon.sprite = streakRewardIcons.Find(x => x.type == StreakRewardIcon.Type.Card).icon;
        }
        else if (streakController.currentStreak is StreakReward_5_Coin)
        {
            currentStreakRewardIcon.sprite = streakRewardIcons.Find(x => x.type == StreakRewardIcon.Type.Coin).icon;
        }
    }
    
    /// <summary>
    /// A colour other than Black or Red leaves the dot at its default sprite but still advances the
    /// index. The index has to be below the number of dots, or the list lookup throws.
    /// </summary>
    public void IncreaseStreak(CardConfig.Color color)
    {
        var presenter = presenters[currentIndex];
        if (color == CardConfig.Color.Black)
        {
            presenter.SetBlack();
        }
        else if (color == CardConfig.Color.Red)
        {
            presenter.SetRed();
        }

        currentIndex++;
    }

    public void ResetStreak()
    {
        presenters.ForEach(x => x.SetDefault());
        currentIndex = 0;
    }

    /// <summary>
    /// The index is decremented before it is used, so this has to follow at least one increase. At
    /// zero it would index -1 and throw.
    /// </summary>
    public void DecreaseStreak()
    {
        currentIndex--;
        presenters[currentIndex].SetDefault();
    }

    internal void SetStreak(Stack<StreakController.StreakObject> streakStack)
    {
        // Stack ToArray lists the newest first, so it is read from the end to fill the dots oldest
        // first, as in play; this assumes currentIndex starts at zero.
        var streakObjects = streakStack.ToArray();
        for (int i = streakObjects.Length - 1; i >= 0; i--)
        {
            IncreaseStreak(streakObjects[i].card.color);
        }
    }
}
