/*
 * Utility helpers: Unix time, null-checked clip playback, a canvas alpha fade through DOTween,
 * camera viewport bounds in world units, collider-anchored placement, an in-place list shuffle and
 * scaling for screens wider than a set ratio.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public static class ROHelper {
	public static int MyTime () {
		// Whole seconds since the Unix epoch in UTC, narrowed to int.
		return (int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static void PlayClipAtPoint (this AudioClip clip, Vector3 pos, float volume = 1f) {
		if (clip != null) {
			AudioSource.PlayClipAtPoint(clip, pos, volume);
		}
	}

	public static void FadeRawGraphicAlpha (this CanvasRenderer renderer, float alpha, float duration) {
		DOTween.To(() => renderer.GetAlpha(), x => renderer.SetAlpha(x), alpha, duration);
	}

	public static Bounds ViewPortInCamWorldBounds (Camera cam) {
		if (cam == null) {
			cam = Camera.main;
		}
		// World points of viewport corners (0,0) and (1,1); the bounds are centred on their
		// midpoint and sized by their difference.
		Vector2 min = cam.ViewportToWorldPoint(Vector3.zero), max = cam.ViewportToWorldPoint(Vector3.one);
		return new Bounds((min + max) / 2, max - min);
	}

	public static Rect ViewPortInCamWorldRect (Camera cam) {
		Bounds b = ViewPortInCamWorldBounds(cam);
		return new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
	}

	public static Vector3 ViewPortToWorldPosInCam (float x, float y) {
		Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3(x, y, 0));
		pos.z = 0;
		return pos;
	}

	public static void Set2DWorldPositionByCollider2DWithAnchor (Collider2D collider, Vector2 worldPos, Vector2 anchor) {
		Bounds b = collider.bounds;
		Vector3 pos = collider.transform.position;
		// Shifts the object so that the anchor point of its collider bounds lands on worldPos: min
		// x 1, width 2, target 5, anchor 0.5 moves x by 5 - 1 - 1 = 3, putting the centre at 5.
		pos.x += worldPos.x - b.min.x - b.size.x * anchor.x;
		pos.y += worldPos.y - b.min.y - b.size.y * anchor.y;
		collider.transform.position = pos;
	}

	public static void SetTransformPositionY (Transform t, float y) {
		Vector3 pos = t.position;
		pos.y = y;
		t.position = pos;
	}

	/// <summary>
	/// Fisher-Yates shuffle in place; the same list is returned.
	/// </summary>
	public static List<T> Shuffle<T> (List<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
		return list;
	}

	static float WideScreenScale () {
		// Below 1 only for screens wider than the 0.56 width-to-height ratio: 1080 wide by 1600
		// high gives about 0.83, while 1080 by 2400 is capped at 1.
		return Mathf.Min(1f, 0.56f * Screen.height / Screen.width);
	}

	public static void ScaleByScreenRatio (Transform t) {
		float s = WideScreenScale();
		// At a scale of 1 the transform keeps whatever scale it already has.
		if (s < 1f) {
			t.localScale = new Vector3(s, s, 1f);
		}
	}

	public static void PlaceByScreenRatio (RectTransform rt) {
		// Each call multiplies the current position again.
		rt.anchoredPosition = rt.anchoredPosition * WideScreenScale();
	}
}
