/*
 * Shows a mission's step bar and keeps its pass marks in step with the MissionController,
 * including undo. Setup builds the bar's step slots and scales the panel to zero, and Show then
 * pops it in. StartTracking hooks the six controller callbacks. Passing a step adds a mark under
 * its slot. A reset removes marks from the end, an undone reset re-adds them, and the passed and
 * undo-passed callbacks swap the "playing" container for the "done" one and back.
 */
using System.Collections.Generic;
using DG.Tweening;
using Norbevex.Foundation.Base;
using UnityEngine;

public class MissionTrackingPresenter : MonoBehaviour
{
  public MissionStreakBar missionStreakBar;
  public GameObject       passStep;

  public GameObject        isPlayingContainer;
  public GameObject        doneTextContainer;
  /// <summary>
  /// The marks are kept in the order they were added. Back(index) relies on that index matching the
  /// list position.
  /// </summary>
  private readonly List<GameObject> stepsLine = new List<GameObject>();


  private List<GameObject> stepGameObjects;
  
  private Sequence currentSequence;

  private MissionController missionController;

  public MissionTrackingPresenter Setup(MissionController missionController, CardConfigsController cardConfigController)
  {
    this.missionController = missionController;
    SetStartScale();
    missionStreakBar.Setup(missionController.Mission(), cardConfigController);
    stepGameObjects = missionStreakBar.BuildStreak();
    return this;
  }

  private void SetStartScale()
  {
    // Show scales up from this zero size.
    transform.localScale = Vector3.zero;
  }

  public void Show()
  {
    gameObject.SetActive(true);

    var seq     = DOTween.Sequence();
    var scaleUp       = 0.5f;
    var scaleDown     = 0.3f;
    // The panel overshoots to 1.3 in 0.5 s and then settles at 1 in 0.3 s. Only after that does it
    // announce that the mission HUD has loaded.
    seq.Append(transform.DOScale(1.3f, scaleUp));
    seq.Append(transform.DOScale(1, scaleDown));
    seq.OnComplete(() => { ServiceLocator.Find<EventManager>().Propagate(new InGameMissionHudLoaded(), this); });
  }

  public void StartTracking()
  {
    missionController.AddOnStepPassedListener(NextStep);
    missionController.AddOnMissionResetListener(ResetMissionTo);
    missionController.AddOnMissionPassedListener(MissionPassed);

    missionController.AddOnUndoStepPassedListener(UndoNextStep);
    missionController.AddOnUndoMissionResetListener(UndoResetMissionTo);
    missionController.AddOnUndoMissionPassedListener(UndoMissionPassed);
  }

  private void NextStep(int index, Step step)
  {
    var stepGameObject = Instantiate(passStep, stepGameObjects[index].transform);
    // From() makes the mark start at scale 2 and shrink to its prefab scale.
    stepGameObject.transform.DOScale(2, 0.4f).From();
    stepsLine.Add(stepGameObject);
  }

  private void UndoNextStep(int index, Step step)
  {
    Back(index);
  }

  private void ResetMissionTo(int fromIndex, int toIndex, Step step)
  {
    ResetStreakTo(fromIndex, toIndex);
  }

  /// <summary>
  /// Marks are re-added in ascending order so the list order stays correct. For example, from 5 to
  /// 2 rebuilds steps 2, 3 and 4.
  /// </summary>
  private void UndoResetMissionTo(int fromIndex, int toIndex, Step step)
  {
    for (int i = toIndex; i < fromIndex; i++)
    {
      NextStep(i, step);
    }
  }

  /// <summary>
  /// Marks are removed from the end downward. For example, fromIndex 5 and toIndex 2 removes
  /// indices 4, 3 and 2, and each removal leaves the smaller indices valid.
  /// </summary>
  private void ResetStreakTo(int fromIndex, int toIndex)
  {
    for (int i = fromIndex - 1; i > toIndex - 1; i--)
    {
      Back(i);
    }
  }

  private void Back(int index)
  {
    var stepGameObject = stepsLine[index];
    stepsLine.Remove(stepGameObject);
    Destroy(stepGameObject);
  }

  private void ResetStreak()
  {
    for (int i = 0; i < stepsLine.Count; i++)
    {
      Destroy(stepsLine[i]);
    }

    stepsLine.Clear();
  }

  private void MissionPassed()
  {
    Sequence seq       = DOTween.Sequence();

    seq.SetAutoKill();

    seq.Append(isPlayingContainer.transform.DOScale(1.5f, 0.3f));

    seq.Append(isPlayingContainer.transform.DOScale(0, 0.3f));

    seq.Append(doneTextContainer.transform.DOScale(1, 0.3f));
  }
  
  private void UndoMissionPassed()
  {
    Sequence seq       = DOTween.Sequence();

    seq.SetAutoKill();
    
    seq.Append(doneTextContainer.transform.DOScale(0, 0.3f));
    seq.Append(isPlayingContainer.transform.DOScale(1, 0.3f));
  }
}
