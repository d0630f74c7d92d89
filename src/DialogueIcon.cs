/*
 * Plays a chunk's prologue or epilogue story as timed dialogue lines and then finishes the
 * dialogue step. Start picks the story from the current chunk and begins the onSkip chain.
 * ShowStory extends that chain and schedules the label changes and the completion on the
 * UnityClock, with this component as owner. SkipDialogues runs either when called from outside or
 * when the schedule ends. It cancels pending steps, runs onSkip, saves persistent data and
 * propagates ChunkDialogueFinishGameEvent.
 */
using System;
using System.Linq;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Entities;
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Base.PersistentData;
using Norbevex.Foundation.Unity;
using RTLTMPro;
using UnityEngine;
using UnityEngine.Events;

public class DialogueIcon : MonoBehaviour
{
    public RTLTextMeshPro dialogueLabel;

    public UnityEvent onEnableDialogue;
    public UnityEvent onDisableDialogue;
    public UnityEvent onFinishOutroDialogue;
    private int chunkId;
    /// <summary>
    /// Actions to run when the dialogue ends, whether skipped or completed; it starts as a no-op so
    /// SkipDialogues can call it even when no story is shown.
    /// </summary>
    private Action onSkip = () => { };

    private void Start()
    {
        ChunkManager chunkManager = ServiceLocator.Find<ChunkManager>();
        chunkId = chunkManager.CurrentChunk().id;
        ChunkManager.ChunkData chunkData = chunkManager.CurrentChunk();
        // The prologue takes priority, and the epilogue is only considered when no prologue is
        // available. Each branch sets onSkip first, because ShowStory appends to it.
        if (chunkData.IsPrologueAvailable)
        {
            onSkip = () =>
            {
                ServiceLocator.Find<ChunkManager>().ChunkOpen(chunkId);
            };
            ShowStory(chunkData.config.prologueStory, SkipDialogues);
        } else
        {
            if (chunkData.IsEpilogueAvailable)
            {
                onSkip = () =>
                {
                    ServiceLocator.Find<ChunkManager>().ChunkFinished(chunkId);
                };
                onSkip += () =>
                {
                    onFinishOutroDialogue.Invoke();
                };
                ShowStory(chunkData.config.epilogueStory, SkipDialogues);
            } else
            {
                // With no story, the dialogue finishes at once; onSkip is still the no-op, so only
                // the disable, save and event steps take effect.
                SkipDialogues();
            }
        }
    }

    private void ShowStory(ChunkConfig.Story story, Action onComplete)
    {
        ServiceLocator.Find<SoundManager>().TogglePauseMapMusic();

        // Appended after the branch-specific actions, so it runs after ChunkOpen or ChunkFinished
        // and the outro event; the second music toggle undoes the pause made above.
        onSkip += () =>
        {
            ServiceLocator.Find<EventManager>().Propagate(new MapHouseDialogueSkipEvent(chunkId), this);
        };
        onSkip += () =>
        {
            ServiceLocator.Find<SoundManager>().TogglePauseMapMusic();
        };
        // Dialogue i appears at 1 second plus the lengths of dialogues 0 to i-1, and onComplete
        // after all lengths. Example: lengths 2 and 3 show the first line at 1, the second at 3
        // and complete at 6.
        float accumulator = 1f;
        ServiceLocator.Find<UnityClock>().Schedule(accumulator, () =>
        {
            onEnableDialogue.Invoke();
            ServiceLocator.Find<SoundManager>().Play(story.audio);

            // Added only once the first line is shown, so a skip before then has no audio stop in
            // the chain.
            onSkip += () =>
            {
                ServiceLocator.Find<SoundManager>().Stop(story.audio);
            };

            ShowDialogue(story.dialogues.First());
        }, this);

        for (int i = 1; i < story.dialogues.Count; i++)
        {
            accumulator += story.dialogues[i - 1].length;
            // Copies i so each closure captures its own index rather than the shared loop
            // variable.
            var index = i;
            ServiceLocator.Find<UnityClock>().Schedule(accumulator, () =>
            {
                ShowDialogue(story.dialogues[index]);
            }, this);
        }
        // Last() throws on an empty list, so a story needs at least one dialogue.
        accumulator += story.dialogues.Last().length;
        ServiceLocator.Find<UnityClock>().Schedule(accumulator, onComplete, this);
    }

    private void ShowDialogue(ChunkConfig.Story.Dialogue dialogue)
    {
        dialogueLabel.fontSize = dialogue.fontSize;
        dialogueLabel.text = dialogue.text;
    }

    public void SkipDialogues()
    {
        // UnSchedule is given the same owner as every Schedule call here, before onSkip runs, so
        // pending lines and the scheduled completion are targeted.
        ServiceLocator.Find<UnityClock>().UnSchedule(this);
        onSkip();
        onDisableDialogue.Invoke();
        ServiceLocator.Find<PersistentDataManager>().Save();
        ServiceLocator.Find<EventManager>().Propagate(new ChunkDialogueFinishGameEvent(), this);
    }
}
