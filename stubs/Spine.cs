// Stands in for Spine (spine-unity runtime): a plain stand-in written for this project; keeps skin, slots and colour, draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour {
	public Spine.Skeleton skeleton = new Spine.Skeleton();
}

namespace Spine {
	public class Skeleton {
		public List<Slot> Slots = new List<Slot>();
		public string SkinName;
		public float r = 1, g = 1, b = 1, a = 1;
		public void SetSkin(string skinName) { SkinName = skinName; }
		public Slot FindSlot(string slotName) {
			Slot s = Slots.Find(x => x.Name == slotName);
			if (s == null) Slots.Add(s = new Slot { Name = slotName });
			return s;
		}
	}

	public class Slot {
		public string Name;
		public float r = 1, g = 1, b = 1, a = 1;
	}
}
