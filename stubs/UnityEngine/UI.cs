// Plain stand-in for the Unity engine (UnityEngine.UI and the canvas types), written for this project.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
		public bool overrideSorting;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true;
	}

	public class CanvasRenderer : Component
	{
		float alpha = 1;
		public void SetAlpha(float alpha) { this.alpha = alpha; }
		public float GetAlpha() { return alpha; }
	}

	public static class RectTransformUtility
	{
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			// Only the rect's position and lossyScale are used, so rotation is ignored, unlike
			// Unity, which maps the point through the rect's full transform.
			Vector3 s = new Vector3(screenPoint.x, screenPoint.y, 0), w = cam == null ? s : cam.ScreenToWorldPoint(s), p = rect.position, k = rect.lossyScale;
			localPoint = new Vector2((w.x - p.x) / k.x, (w.y - p.y) / k.y);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer { get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return r ? r : gameObject.AddComponent<CanvasRenderer>(); } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		Sprite over;
		public Sprite overrideSprite { get { return over ? over : sprite; } set { over = value; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
	}

	// Unity's event system taps only the graphics of a canvas that has one
	public class GraphicRaycaster : MonoBehaviour { }

	public class CanvasScaler : MonoBehaviour
	{
		public float scaleFactor = 1;
	}

	[Serializable]
	public class FontData { }
}
