// Stands in for the NotificationCenter script (Unify Community wiki): a plain stand-in written for this project.
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter {
	static NotificationCenter defaultCenter;
	public static NotificationCenter DefaultCenter { get { return defaultCenter ?? (defaultCenter = new NotificationCenter()); } }
	readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public void AddObserver(Component observer, string name) {
		List<Component> list;
		if (!observers.TryGetValue(name, out list)) observers[name] = list = new List<Component>();
		if (!list.Contains(observer)) list.Add(observer);
	}

	public void PostNotification(Component sender, string name) {
		List<Component> list;
		if (!observers.TryGetValue(name, out list)) return;
		list.RemoveAll(o => o == null);
		// Observers get the sender itself here, not the Notification object the community script
		// sends.
		foreach (Component o in list.ToArray()) if (o != null) o.SendMessage(name, sender, SendMessageOptions.DontRequireReceiver);
	}
}
