/*
 * Stateless color animation helpers meant to be called every frame; each reads Time.time, so the
 * result depends only on the current time.
 */
using UnityEngine;

public static class ColorUtility
{
	public static Color32 AlternateColors(Color32 first, Color32 second, float duration = 0.25f)
	{
		// The cycle lasts twice duration: with 0.25, a time of 1.3 gives 0.3, past the first half,
		// so second is returned.
		float modTime = Time.time % (duration * 2); // theTime for repeating colors!
		if (modTime < duration)
			return first;
		return second;
	}

	public static Color32 FadeColorInAndOut(Color32 color, float duration, float minIntensity = 0f, float maxIntensity = 1f)
	{
		float modTime = Time.time % duration; // theTime for repeating color!
		if (modTime <= duration * 0.5f)
		{
			float percentTheTime = modTime / (duration * 0.5f);
			float intensity = minIntensity + (maxIntensity - minIntensity) * percentTheTime;
			return new Color32((byte)(color.r * intensity), (byte)(color.g * intensity), (byte)(color.b * intensity), (byte)(color.a * intensity));
		}
		else
		{
			// With duration 2 and modTime 1.5, percent is 2 - 1.5 = 0.5, mirroring the rising
			// half.
			float percentTheTime = 2 - modTime / (duration * 0.5f); // as time approaches duration, percent approaches 0, and vice versa
			float intensity = minIntensity + (maxIntensity - minIntensity) * percentTheTime;
			return new Color32((byte)(color.r * intensity), (byte)(color.g * intensity), (byte)(color.b * intensity), (byte)(color.a * intensity));
		}
	}
}
