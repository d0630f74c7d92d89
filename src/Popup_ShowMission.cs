/*
 * Shows a mission intro. It plays a spine animation and builds the mission's step row. On close it
 * flies the content to a given height while shrinking it, then runs the callback and closes.
 */
using DG.Tweening;
using Norbevex.Foundation.Base;
using Solitaire.Logic;
using SeganX;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Popup_ShowMission : UIState
{
    public SkeletonGraphic spine;

    public string animationsName;

    public MissionStreakBar missionStreakBar;
    
    Mission mission;

    Action callback;

    CardConfigsController cardConfigsController;

    float endPositionY;
    
    public Transform content;

    

    public Popup_ShowMission Setup(Mission mission, CardConfigsController cardConfigsController, Action callback,
        float endPositionY)
    {
        this.mission = mission;
        this.callback = callback;
        this.cardConfigsController = cardConfigsController;
        this.endPositionY = endPositionY;
        spine.AnimationState.SetAnimation(1, animationsName, false);
        // Update(0) followed by LateUpdate applies the animation's first frame right away instead
        // of on the next frame.
        spine.Update(0);
        spine.LateUpdate();
        BuildSteps();
        ServiceLocator.Find<EventManager>().Propagate(new InGameMissionStartPageOpened(), this);
        return this;
    }

    private void BuildSteps()
    {
        missionStreakBar.Setup(mission, cardConfigsController);
        missionStreakBar.BuildStreak();
    }

    public void OnClose()
    {
        var durationPosition = 0.5f;
        var durationScale = 0.3f;
        content.DOMoveY(endPositionY, durationPosition);
        content.DOScale(0.7f, durationPosition);
        // The final shrink to zero starts after the 0.5-second move; the callback runs before the
        // popup closes.
        content.DOScale(0f, durationScale).SetDelay(durationPosition).OnComplete(() =>
        {
            callback();
            base.Back();
        });
    }

    /// <summary>
    /// Left empty so back input cannot close the popup; only OnClose does.
    /// </summary>
    public override void Back()
    {
    }
}
