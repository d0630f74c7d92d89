/*
 * Plays the current chunk's prologue or epilogue story as a timed sequence of subtitled lines
 * synced to one dialogue audio clip, with the chunk's character shown in a Spine animation. Setup
 * checks the prologue first and then the epilogue; if neither is available it finishes at once. It
 * rebuilds the onFinish and onManualSkip delegate chains so each run gets only its own handlers.
 * Each line schedules NextDialogue on the clock after its length. Reaching the end, or calling
 * SkipDialogues, goes through FinishDialogues, which stops the audio, fires onFinish and saves
 * persistent data.
 */
using System;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.PersistentData;
using Norbevex.Foundation.Unity;
using RTLTMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;

public class DialoguePresenter : MonoBehaviour
{
    public SkeletonGraphic characterSpine;
    public RTLTextMeshPro dialogueLabel;

    public UnityEvent onEnableDialogue;
    public UnityEvent onDisableDialogue;
    public UnityEvent onFinishOutroDialogue;

    /// <summary>
    /// Index into story.dialogues of the line currently on screen; ShowFirstDialogue resets it to
    /// 0.
    /// </summary>
    private int currentDialogueIndex;
    private ChunkConfig.Story story;
    private int chunkId;
    /// <summary>
    /// Both delegates start as no-op lambdas, so they can be invoked without null checks and
    /// extended with +=.
    /// </summary>
    private System.Action onManualSkip = () => { };
    private System.Action onFinish = () => { };
    private ChunkManager chunkManager;
    private SoundManager soundManager;

    public void Setup(Action onFinishCallback, Action onFinishEpilogueDialogue)
    {
        // Resets both chains; without this, a second Setup on this component would rerun the
        // previous run's handlers as well.
        ClearAll();
        chunkManager = ServiceLocator.Find<ChunkManager>();
        soundManager = ServiceLocator.Find<SoundManager>();
        var chunkData = chunkManager.CurrentChunk();
        chunkId = chunkData.id;

        if (chunkData.IsPrologueAvailable)
        {
            SetupCharacterAnimation(chunkData, chunkData.config.beforeInDialogueAnimation);

            // Handlers run in the order they are added: open the chunk, the caller's callback, the
            // finish event, and then the music toggle that ShowStory appends.
            onFinish += () => chunkManager.ChunkOpen(chunkId);
            onFinish += onFinishCallback;
            onFinish += () => ServiceLocator.Find<EventManager>().Propagate(new PrologueDialogueFinishGameEvent(), this);
            
            onManualSkip += () => ServiceLocator.Find<EventManager>().Propagate(
                new StoryDialogueSkipEvent(chunkId, "unlocked_house", 1), this);

            story = chunkData.config.prologueStory;
            ShowStory();
            ServiceLocator.Find<EventManager>().Propagate(
                new StoryDialogueLoadEvent(chunkId, "unlocked_house", 1), this);
        }
        else if (chunkData.IsEpilogueAvailable)
        {
            SetupCharacterAnimation(chunkData, chunkData.config.afterInDialogueAnimation);

            onFinish += onFinishEpilogueDialogue;
            onFinish += () => onFinishOutroDialogue.Invoke();
            onManualSkip += () => ServiceLocator.Find<EventManager>().Propagate(
                new StoryDialogueSkipEvent(chunkId, "finished_house", 1), this);

            story = chunkData.config.epilogueStory;
            ShowStory();
            ServiceLocator.Find<EventManager>().Propagate(
                new StoryDialogueLoadEvent(chunkId, "finished_house", 1), this);
        }
        else
        {
            // Neither story is available, so onFinish holds only the callback and FinishDialogues
            // runs immediately. It still uses the soundManager found above.
            onFinish += onFinishCallback;
            FinishDialogues();
        }
    }

    private void SetupCharacterAnimation(ChunkManager.ChunkData chunkData, string animationName)
    {
        var config = chunkData.config;
        var characterRectTranform = characterSpine.rectTransform;
        characterRectTranform.anchoredPosition = config.characterAnchoredPositionInDialogue;
        characterRectTranform.localScale = config.characterScaleInDialogue;
        // The Spine data is loaded before its asset and material are assigned; Clear followed by
        // Initialize(true) then rebuilds the skeleton from the new asset.
        chunkData.LoadCharacterSpine();
        characterSpine.skeletonDataAsset = chunkData.characterSkeletonDataAsset;
        characterSpine.material = chunkData.characterSkeletonMaterial;
        characterSpine.Clear();
        characterSpine.Initialize(true);
        // The looping animation is set on track 0 and applied with a zero-time update, so the
        // first pose shows at once instead of waiting for the next frame's update.
        characterSpine.AnimationState.SetAnimation(trackIndex: 0, animationName, loop: true);
        characterSpine.AnimationState.Update(delta: 0);
        characterSpine.AnimationState.Apply(characterSpine.Skeleton);
    }

    private void ShowStory()
    {
        soundManager = ServiceLocator.Find<SoundManager>();
        // Toggles map music off for the story. The matching toggle is appended to onFinish, so
        // finishing toggles it back on.
        soundManager.TogglePauseMapMusic();
        onFinish += () => soundManager.TogglePauseMapMusic();
        ShowFirstDialogue();
    }

    private void ShowFirstDialogue()
    {
        currentDialogueIndex = 0;
        onEnableDialogue.Invoke();
        soundManager.SetDialogueAudioClip(story.audio);
        ShowCurrentDialogue();
    }

    public void NextDialogue()
    {
        // NextDialogue runs both from the scheduled timer and from user input; unscheduling first
        // keeps an earlier timer from advancing the dialogue a second time.
        ServiceLocator.Find<UnityClock>().UnSchedule(this);

        currentDialogueIndex++;
        // Past the last line, the run finishes instead of indexing out of range.
        if (currentDialogueIndex >= story.dialogues.Count)
        {
            FinishDialogues();
            return;
        }

        ShowCurrentDialogue();
    }

    private void ShowCurrentDialogue()
    {
        float totalTime = 0f;
        for (int i = 0; i < currentDialogueIndex; i++)
        {
            totalTime += story.dialogues[i].length;
        }

        ShowDialogue(story.dialogues[currentDialogueIndex]);
        soundManager.PlayDialogueAtTime(totalTime);
        // Schedules the advance after this line's length with this component as owner, which is
        // what UnSchedule(this) later matches.
        ServiceLocator.Find<UnityClock>().Schedule(story.dialogues[currentDialogueIndex].length, NextDialogue, this);
    }

    private void ShowDialogue(ChunkConfig.Story.Dialogue dialogue)
    {
        dialogueLabel.fontSize = dialogue.fontSize;
        dialogueLabel.text = dialogue.text;
    }

    /// <summary>
    /// Finishes first and then runs onManualSkip, so the skip event follows the finish handlers.
    /// </summary>
    public void SkipDialogues()
    {
        FinishDialogues();
        onManualSkip();
    }

    private void FinishDialogues()
    {
        // The pending timer is cancelled and the audio stopped before onFinish runs. Saving comes
        // last, after onFinish has run handlers such as opening the chunk.
        ServiceLocator.Find<UnityClock>().UnSchedule(this);
        soundManager.StopDialogue();
        onDisableDialogue.Invoke();
        onFinish();
        ServiceLocator.Find<PersistentDataManager>().Save();
    }

    /// <summary>
    /// Reads the current chunk fresh from ChunkManager, so it works even before Setup has run.
    /// </summary>
    public bool IsDialogueAvailable()
    {
        var chunk = ServiceLocator.Find<ChunkManager>().CurrentChunk();
        return chunk.IsPrologueAvailable || chunk.IsEpilogueAvailable;
    }

    public bool IsPrologueDialogueAvailable()
    {
        return ServiceLocator.Find<ChunkManager>().CurrentChunk().IsPrologueAvailable;
    }
    public bool IsEpilogueDialogueAvailable()
    {
        return ServiceLocator.Find<ChunkManager>().CurrentChunk().IsEpilogueAvailable;
    }


    private void ClearAll()
    {
        onManualSkip = () => { };
        onFinish = () => { };
    }
}
