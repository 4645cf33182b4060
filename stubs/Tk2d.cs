// Stands in for 2D Toolkit (tk2d): a plain stand-in written for this project; keeps the values, draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public int SortingOrder;
}

public class tk2dSprite : MonoBehaviour {
	public List<string> spriteNames = new List<string>();
	public int spriteId;
	public int GetSpriteIdByName(string name) { return System.Math.Max(0, spriteNames.IndexOf(name)); }
}
