using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays AnimationClips on this object in game time, one at a time. Playing a clip stops the
/// current one and drops the queue; a queued clip starts when the clips before it have ended. A
/// clip's callback runs once its length has passed.
/// </summary>
public class AnimationPlayer : MonoBehaviour
{
    private class Playback
    {
        public AnimationClip clip;
        public bool isReversed;
        public Action onComplete;
        public float time;
    }

    private readonly Queue<Playback> playbacks = new Queue<Playback>();

    public void PlayClip(AnimationClip clip, string name)
    {
        Play(new Playback { clip = clip });
    }

    public void PlayClip(AnimationClip clip, string name, Action onComplete)
    {
        Play(new Playback { clip = clip, onComplete = onComplete });
    }

    public void PlayClip(AnimationClip clip, string name, float delay)
    {
        Play(new Playback { clip = clip, time = -delay });
    }

    public void PlayClipQueued(AnimationClip clip, string name)
    {
        playbacks.Enqueue(new Playback { clip = clip });
    }

    public void PlayClipReversed(AnimationClip clip, string name)
    {
        Play(new Playback { clip = clip, isReversed = true });
    }

    public void PlayClipReversed(AnimationClip clip, string name, Action onComplete)
    {
        Play(new Playback { clip = clip, isReversed = true, onComplete = onComplete });
    }

    private void Play(Playback playback)
    {
        playbacks.Clear();
        playbacks.Enqueue(playback);
    }

    private void Update()
    {
        if (playbacks.Count == 0)
        {
            return;
        }

        Playback playback = playbacks.Peek();
        playback.time += Time.deltaTime;
        // A negative time is the delay still left before the clip starts.
        if (playback.time < 0)
        {
            return;
        }

        float length = playback.clip.length;
        float time = Mathf.Min(playback.time, length);
        playback.clip.SampleAnimation(gameObject, playback.isReversed ? length - time : time);
        if (playback.time < length)
        {
            return;
        }

        // Dequeued before the callback, so a clip the callback plays is not dropped.
        playbacks.Dequeue();
        if (playback.onComplete != null)
        {
            playback.onComplete();
        }
    }
}
