// Stand-in for 2D Toolkit's sprite animation: a library of clips, and an animator that steps a clip's frames at its rate, raising frame events and looping or stopping as the clip's wrap mode says.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteAnimationFrame
{
	public int spriteId;
	public bool triggerEvent;
	public string eventInfo = "";
	public int eventInt;
}

[System.Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once, Single }

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30.0f;
	public WrapMode wrapMode = WrapMode.Loop;

	public tk2dSpriteAnimationFrame GetFrame(int frame)
	{
		return frames[frame];
	}
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (tk2dSpriteAnimationClip clip in clips)
		{
			if (clip != null && clip.name == name)
				return clip;
		}
		return null;
	}
}

[AddComponentMenu("2D Toolkit/Sprite/tk2dSpriteAnimator")]
public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimation Library;
	public int DefaultClipId;
	public bool playAutomatically;

	// Called with the animator, the clip and the frame index for each frame that triggers an event.
	public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	private tk2dSpriteAnimationClip currentClip;
	private float clipTime; // in frames
	private int previousFrame = -1;
	private bool playing;
	private bool paused;
	private int playCount;

	public tk2dSpriteAnimationClip CurrentClip { get { return currentClip; } }
	public int CurrentFrame { get { return previousFrame; } }

	private tk2dSpriteAnimationClip DefaultClip
	{
		get
		{
			if (Library == null || DefaultClipId < 0 || DefaultClipId >= Library.clips.Length)
				return null;
			return Library.clips[DefaultClipId];
		}
	}

	void Start()
	{
		if (playAutomatically)
			Play(DefaultClip, 0f);
	}

	// Plays the current clip (the default one if none) from the start.
	public void Play()
	{
		if (currentClip == null)
			currentClip = DefaultClip;
		Play(currentClip, 0f);
	}

	public void Play(string name)
	{
		Play(Library != null ? Library.GetClipByName(name) : null, 0f);
	}

	public void PlayFrom(string name, float clipStartTime)
	{
		Play(Library != null ? Library.GetClipByName(name) : null, clipStartTime);
	}

	private void Play(tk2dSpriteAnimationClip clip, float clipStartTime)
	{
		if (clip == null || clip.frames == null || clip.frames.Length == 0)
			return;
		// As in the toolkit, playing leaves a pause in place.
		currentClip = clip;
		playing = true;
		playCount++;
		float time = clipStartTime * clip.fps;
		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Single)
		{
			WarpClipToLocalTime(0f);
			playing = false;
		}
		else if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && time >= clip.frames.Length)
		{
			WarpClipToLocalTime(clip.frames.Length - 1);
			playing = false;
		}
		else
		{
			WarpClipToLocalTime(time);
		}
	}

	public void Stop()
	{
		playing = false;
	}

	public void Pause()
	{
		paused = true;
	}

	public bool IsPlaying(string name)
	{
		return playing && currentClip != null && currentClip.name == name;
	}

	// Shows the given frame of the current clip (wrapped into range), raising its event.
	public void SetFrame(int currentFrame)
	{
		if (currentClip == null)
			currentClip = DefaultClip;
		if (currentClip == null || currentClip.frames.Length == 0)
			return;
		int frame = currentFrame % currentClip.frames.Length;
		clipTime = frame;
		SetFrameInternal(frame);
		ProcessEvents(frame - 1, frame);
	}

	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public void UpdateAnimation(float deltaTime)
	{
		if (!playing || paused || currentClip == null)
			return;
		tk2dSpriteAnimationClip clip = currentClip;
		int count = clip.frames.Length;
		int last = previousFrame;
		clipTime += deltaTime * clip.fps;
		int frame;
		switch (clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.Loop:
				frame = (int)clipTime % count;
				SetFrameInternal(frame);
				if (frame < last)
				{
					ProcessEvents(last, count - 1);
					ProcessEvents(-1, frame);
				}
				else
				{
					ProcessEvents(last, frame);
				}
				break;
			default:
				frame = (int)clipTime;
				if (frame >= count)
				{
					// Stopped before the events, so a handler may start another clip.
					SetFrameInternal(count - 1);
					playing = false;
					ProcessEvents(last, count - 1);
				}
				else
				{
					SetFrameInternal(frame);
					ProcessEvents(last, frame);
				}
				break;
		}
	}

	private void WarpClipToLocalTime(float time)
	{
		clipTime = time;
		int frame = (int)time % currentClip.frames.Length;
		SetFrameInternal(frame);
		ProcessEvents(frame - 1, frame);
	}

	private void SetFrameInternal(int frame)
	{
		previousFrame = frame;
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null)
			sprite.spriteId = currentClip.frames[frame].spriteId;
	}

	// Raises the events of frames start+1 .. last, until a handler starts another clip.
	private void ProcessEvents(int start, int last)
	{
		tk2dSpriteAnimationClip clip = currentClip;
		int count = playCount;
		for (int frame = start + 1; frame <= last && count == playCount; frame++)
		{
			if (clip.frames[frame].triggerEvent && AnimationEventTriggered != null)
				AnimationEventTriggered(this, clip, frame);
		}
	}
}
