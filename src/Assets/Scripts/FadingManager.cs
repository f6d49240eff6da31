using System;
using System.Collections;
using UnityEngine;

// Fades an ex2D sprite over time: FadeIn makes it opaque (covers), FadeOut transparent (reveals).
// The fade runs as a coroutine on the sprite itself; a new fade on a sprite replaces the running one.
public static class FadingManager
{
	public static void FadeIn(exSprite sprite, Color color, float duration, Action onComplete = null)
	{
		StartFade(sprite, Fade(sprite, color, 0f, 1f, duration, onComplete));
	}

	public static void FadeOut(exSprite sprite, Color color, float duration, Action onComplete = null)
	{
		StartFade(sprite, Fade(sprite, color, 1f, 0f, duration, onComplete));
	}

	// fade in, stay for displayDuration, fade out: 2 * fadeDuration + displayDuration in all
	public static void FadeInAndOut(exSprite sprite, Color color, float fadeDuration, float displayDuration)
	{
		StartFade(sprite, FadeInAndOutCoroutine(sprite, color, fadeDuration, displayDuration));
	}

	private static void StartFade(exSprite sprite, IEnumerator fade)
	{
		sprite.StopAllCoroutines();
		sprite.StartCoroutine(fade);
	}

	private static IEnumerator FadeInAndOutCoroutine(exSprite sprite, Color color, float fadeDuration, float displayDuration)
	{
		yield return sprite.StartCoroutine(Fade(sprite, color, 0f, 1f, fadeDuration, null));
		yield return new WaitForSeconds(displayDuration);
		yield return sprite.StartCoroutine(Fade(sprite, color, 1f, 0f, fadeDuration, null));
	}

	private static IEnumerator Fade(exSprite sprite, Color color, float fromAlpha, float toAlpha, float duration, Action onComplete)
	{
		sprite.enabled = true;

		float elapsedTime = 0f;
		while (elapsedTime < duration)
		{
			color.a = Mathf.Lerp(fromAlpha, toAlpha, elapsedTime / duration);
			sprite.color = color;
			yield return null;
			elapsedTime += Time.deltaTime;
		}

		color.a = toAlpha;
		sprite.color = color;

		if (onComplete != null)
		{
			onComplete();
		}
	}
}
