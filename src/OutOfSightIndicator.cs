/*
 * Map widget drawn at z -7 for a character the player cannot see. Each frame it destroys its own
 * game object once the character is unset or the player's sight tracker sees it.
 */
using UnityEngine;

[AddComponentMenu("UI/Widget/Out of Sight Indicator")]
public class OutOfSightIndicator : MapWidget
{
	protected Character m_character;
	public Character character
	{
		get
		{
			return m_character;
		}
		set
		{
			m_character = value;
		}
	}
	protected override float drawHeight { get { return -7.0f; } }

	public void Update()
	{
		if (character == null || Demon.player.sightTracker.CanSee(m_character))
		{
			DestroyImmediate(gameObject);
		}
	}
}
