/*
 * Plays a sprite animation by stepping through a list of atlas tile coordinates and passing each
 * one to the inherited SetAtlasTile. AddFrameData fills the frames, then Play, or auto-play from
 * Update, resets the playhead. Each Update adds scaled time and advances at most one frame once
 * the frame length is passed, then wraps, bounces or stops at either end depending on the loop and
 * reverse flags.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
	public class SpriteAnimationFrame
	{
		public int			m_x			= 0;
		public int			m_y			= 0;

		public int			x 	{ get { return m_x; } }
		public int			y	{ get { return m_y; } }

	}

public class AnimatedSprite : TintedSprite
{
	[SerializeField]
	protected List<SpriteAnimationFrame>
						m_frameData				= new List<SpriteAnimationFrame>();
	[SerializeField]
	private float		m_frameLength			= 0.033f;		// North of 30fps since we should really be running at 60

	[SerializeField]
	private bool		m_autoPlay				= false;
	[SerializeField]
	private bool		m_loop					= false;
	[SerializeField]
	private bool		m_reverseOnEnd			= false;

	protected int		m_currentFrame			= 0;
	protected float		m_frameTime				= 0;

	protected bool		m_playing				= false;
	public int			m_animationRate			= 1;

	protected bool		m_playDirectionForward	= true;

	public int			currentFrame			{ get { return m_currentFrame; } }
	public bool			playing					{ get { return m_playing; } }

	/// <summary>
	/// frameNumber is 1-based, and any gap is padded with (0,0) frames, so AddFrameData(3, ...) on
	/// an empty list creates three frames. Frame 1 also becomes the sprite's own tile, but the UVs
	/// are not recomputed here.
	/// </summary>
	public void			AddFrameData(int frameNumber, int frameX, int frameY)
	{
		while (m_frameData.Count < frameNumber)
			m_frameData.Add(new SpriteAnimationFrame());

		m_frameData[frameNumber-1].m_x = frameX;
		m_frameData[frameNumber-1].m_y = frameY;

		if (frameNumber == 1)
		{
			m_x = frameX;
			m_y = frameY;
		}
	}

	public void			ClearFrameData()
	{
		m_frameData = new List<SpriteAnimationFrame>();
	}

	public void			Play()
	{
		if (m_frameData.Count == 0)
		{
			Debug.LogError("AnimatedSprite.Play: No frame data to play!");
			return;
		}

		m_playing = true;
		m_playDirectionForward = true;
		m_currentFrame = 0;
		m_frameTime = 0;
		m_animationRate = 1;
		SetAtlasTile(new IVector2(m_frameData[m_currentFrame].x, m_frameData[m_currentFrame].y));
	}
	
	/// <summary>
	/// The rate is set after Play because Play resets it to 1.
	/// </summary>
	public void			Play(int atRate)
	{
		Play();
		m_animationRate = atRate;
	}

	protected void		Update()
	{
		if (m_playing == false)
		{
			// This runs whenever playback is stopped, so an auto-play animation that has finished
			// starts again on the next Update.
			if (m_autoPlay == true)
				Play();
			return;
		}

		m_frameTime += Time.deltaTime * m_animationRate;

		// The leftover time carries over. With a length of 0.033 and 0.05 s elapsed at rate 1, one
		// frame advances and 0.017 remains.
		if (m_frameTime > m_frameLength)
		{
			m_frameTime -= m_frameLength;

			if (m_playDirectionForward == true)
				m_currentFrame ++;
			else
				m_currentFrame --;

			if (m_currentFrame >= m_frameData.Count)
			{
				// Looping with reverse over four frames shows 0,1,2,3,2,1,0,1. Looping without
				// reverse wraps to 0. Reverse without loop turns back once and stops after frame
				// 0. Otherwise playback stops on the last frame.
				if (m_loop == true && m_reverseOnEnd == true && m_frameData.Count >= 2)
				{
					m_currentFrame = m_frameData.Count - 2;
					m_playDirectionForward = false;
				}
				else if (m_loop == true && m_reverseOnEnd == false)
					m_currentFrame = 0;
				else if (m_reverseOnEnd == true && m_frameData.Count >= 2)
				{
					m_currentFrame = m_frameData.Count - 2;
					m_playDirectionForward = false;
				}
				else
				{
					m_playing = false;
					return;
				}
			}

			if (m_currentFrame == -1)
			{
				if (m_loop == true && m_reverseOnEnd == true && m_frameData.Count >= 2)
				{
					m_currentFrame = 1;
					m_playDirectionForward = true;
				}
				else if (m_loop == true && m_reverseOnEnd == false)
					m_currentFrame = m_frameData.Count-1;
				else
				{
					m_playing = false;
					return;
				}
			}

			SetAtlasTile(new IVector2(m_frameData[m_currentFrame].x, m_frameData[m_currentFrame].y));
		}
	}
}
