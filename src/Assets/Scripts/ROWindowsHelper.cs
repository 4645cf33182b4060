/*
 * Builds simple UI windows at runtime and manages the dim black layers behind menus. Each window
 * is an Image under the object named "UI", with its own override-sorting Canvas one order above
 * its black layer. The layers dictionary maps each menu to its current layer, so showing a menu
 * again replaces its layer and dismissing removes it. Confirm windows get an OK button and an
 * optional CANCEL button; each dismisses the window and reports true or false to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ROWindowsHelper {
	static ROWindowsHelper instance;
	Dictionary<Transform, GameObject> layers = new Dictionary<Transform, GameObject>();

	public static ROWindowsHelper getInstance () {
		if (instance == null) {
			instance = new ROWindowsHelper();
		}
		return instance;
	}

	public void PopConfirmWindow (string title, string message, bool hasCancel = false, System.Action<bool> callback = null) {
		Transform w = PopWindow("ConfirmWindow", 30);
		Add<Text>("Title", w, 0, 150).text = title;
		Add<Text>("Message", w, 0, 0).text = message;
		// With a cancel button, OK sits 120 to the right and CANCEL at -120; without one, OK is
		// centred.
		AddButton(w, "OkButton", "OK", hasCancel ? 120 : 0, true, callback);
		if (hasCancel) {
			AddButton(w, "CancelButton", "CANCEL", -120, false, callback);
		}
	}

	void AddButton (Transform w, string name, string label, float x, bool result, System.Action<bool> callback) {
		Button b = Add<Image>(name, w, x, -150).gameObject.AddComponent<Button>();
		Add<Text>("Text", b.transform, 0, 0).text = label;
		b.onClick.AddListener(() => {
			DismissMenuAndLayBlackLayerNoAnimation(w);
			if (callback != null) {
				callback(result);
			}
		});
	}

	public Transform PopLoadingWindow (string text) {
		Transform w = PopWindow("LoadingWindow", 40);
		Add<Text>("Text", w, 0, 0).text = text;
		return w;
	}

	Transform PopWindow (string name, int order) {
		GameObject ui = GameObject.Find("UI");
		// If no object named UI exists, the window is created at the scene root.
		Transform w = Add<Image>(name, ui ? ui.transform : null, 0, 0).transform;
		ShowMenuAndLayBlackLayerNoAnimation(w, order);
		return w;
	}

	static T Add<T> (string name, Transform parent, float x, float y) where T : Component {
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go.AddComponent<T>();
	}

	static void Sort (GameObject go, int order) {
		Canvas c = go.GetComponent<Canvas>();
		if (c == null) {
			// A GraphicRaycaster comes with each new Canvas so buttons on it still receive clicks.
			c = go.AddComponent<Canvas>();
			go.AddComponent<GraphicRaycaster>();
		}
		c.overrideSorting = true;
		c.sortingOrder = order;
	}

	public void ShowMenuAndLayBlackLayerNoAnimation (Transform menu, int order) {
		GameObject old;
		if (layers.TryGetValue(menu, out old)) {
			Object.Destroy(old);
		}
		// The layer sits under the menu's parent at order, and the menu is sorted at order + 1 so
		// it draws above it; a confirm window, for example, gets 30 and 31.
		layers[menu] = ShowBlackLayer(menu.parent, order, false).gameObject;
		menu.gameObject.SetActive(true);
		Sort(menu.gameObject, order + 1);
	}

	/// <summary>
	/// With destroy false the menu is only hidden, so it can be shown again.
	/// </summary>
	public void DismissMenuAndLayBlackLayerNoAnimation (Transform menu, bool destroy = true) {
		GameObject layer;
		if (layers.TryGetValue(menu, out layer)) {
			layers.Remove(menu);
			Object.Destroy(layer);
		}
		if (destroy) {
			Object.Destroy(menu.gameObject);
		} else {
			menu.gameObject.SetActive(false);
		}
	}

	public Transform ShowBlackLayer (Transform parent, int order, bool fadeIn) {
		Image layer = Add<Image>("BlackLayer", parent, 0, 0);
		layer.rectTransform.sizeDelta = new Vector2(4000, 4000);
		layer.color = new Color(0, 0, 0, fadeIn ? 0 : 0.6f);
		if (fadeIn) {
			layer.DOFade(0.6f, 0.3f).SetUpdate(true);
		}
		Sort(layer.gameObject, order);
		return layer.transform;
	}
}
