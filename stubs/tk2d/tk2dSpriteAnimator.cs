// Stand-in for the tk2d 2D sprite renderer's animator: plays a clip's frames at its rate on the sprite beside it.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	/// <summary>
	/// Showing this frame calls the animator's AnimationEventTriggered.
	/// </summary>
	public bool triggerEvent;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name = string.Empty;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

/// <summary>
/// A library of clips, found by name.
/// </summary>
public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string clipName)
	{
		return Array.Find(clips, c => c != null && c.name == clipName);
	}
}

/// <summary>
/// Plays a clip of its Library: a Once clip stops on its last frame and then calls
/// AnimationCompleted; a Loop clip plays until stopped. Without a clip nothing plays. Each time a
/// frame marked triggerEvent comes up, AnimationEventTriggered is called with its index.
/// </summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	private float _time;
	private int _passed;

	public tk2dSpriteAnimationClip CurrentClip { get; private set; }

	public int CurrentFrame { get; private set; }

	public bool Playing { get; private set; }

	/// <summary>
	/// Frames per second of the playing clip; Play sets it from the clip.
	/// </summary>
	public float ClipFps { get; set; }

	public tk2dBaseSprite Sprite
	{
		get { return GetComponent<tk2dBaseSprite>(); }
	}

	public tk2dSpriteAnimationClip DefaultClip
	{
		get { return Library != null && DefaultClipId >= 0 && DefaultClipId < Library.clips.Length ? Library.clips[DefaultClipId] : null; }
	}

	public tk2dSpriteAnimationClip GetClipByName(string clipName)
	{
		return Library != null ? Library.GetClipByName(clipName) : null;
	}

	/// <summary>
	/// Plays the current clip, or the default clip when none has played.
	/// </summary>
	public void Play()
	{
		Play(CurrentClip ?? DefaultClip);
	}

	public void Play(string clipName)
	{
		Play(GetClipByName(clipName));
	}

	/// <summary>
	/// A clip that is already playing goes on from where it is.
	/// </summary>
	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null || clip == CurrentClip && Playing) return;
		PlayFrom(clip, 0);
	}

	/// <summary>
	/// Plays the current clip, or the default clip when none has played, from the frame given.
	/// </summary>
	public void PlayFromFrame(int frame)
	{
		var clip = CurrentClip ?? DefaultClip;
		if (clip != null) PlayFrom(clip, frame);
	}

	private void PlayFrom(tk2dSpriteAnimationClip clip, int frame)
	{
		CurrentClip = clip;
		ClipFps = clip.fps;
		frame = Math.Max(0, Math.Min(frame, clip.frames.Length - 1));
		_time = ClipFps > 0f ? frame / ClipFps : 0f;
		_passed = frame;
		Playing = true;
		ShowFrame(frame);
		Trigger(clip, frame);
	}

	public void Stop()
	{
		Playing = false;
	}

	/// <summary>
	/// Stops and shows the clip's first frame.
	/// </summary>
	public void StopAndResetFrame()
	{
		Playing = false;
		_time = 0f;
		if (CurrentClip != null) ShowFrame(0);
	}

	public bool IsPlaying(string clipName)
	{
		return Playing && CurrentClip != null && CurrentClip.name == clipName;
	}

	private void Update()
	{
		var clip = CurrentClip;
		if (!Playing || clip == null || ClipFps <= 0f) return;
		_time += Time.deltaTime;
		var frame = (int)(_time * ClipFps);
		var count = Math.Max(1, clip.frames.Length);
		var loop = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop;
		if (!loop) frame = Math.Min(frame, count);
		var lastPassed = _passed;
		ShowFrame(loop ? frame % count : Math.Min(frame, count - 1));
		// Every frame passed since the last update fires its event, also one skipped over.
		for (var f = lastPassed + 1; f <= frame && f < (loop ? int.MaxValue : count); f++)
		{
			_passed = f;
			Trigger(clip, f % count);
			if (CurrentClip != clip || !Playing || _passed != f) return;
		}
		if (loop || frame < count) return;
		Playing = false;
		if (AnimationCompleted != null) AnimationCompleted(this, clip);
	}

	private void ShowFrame(int frame)
	{
		CurrentFrame = frame;
		var frames = CurrentClip.frames;
		var data = frame < frames.Length ? frames[frame] : null;
		var sprite = Sprite;
		if (data != null && data.spriteCollection != null && sprite != null)
			sprite.SetSprite(data.spriteCollection, data.spriteId);
	}

	private void Trigger(tk2dSpriteAnimationClip clip, int frame)
	{
		if (frame < clip.frames.Length && clip.frames[frame] != null && clip.frames[frame].triggerEvent && AnimationEventTriggered != null)
			AnimationEventTriggered(this, clip, frame);
	}
}
