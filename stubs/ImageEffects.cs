// Stands in for Unity Standard Assets image effects (BlurOptimized) and Colorful's CC_Vintage: a plain stand-in written for this project; empty components.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	/// <summary>
	/// Empty; the real BlurOptimized blurs the camera image.
	/// </summary>
	public class BlurOptimized : MonoBehaviour { }
}

public class CC_Vintage : MonoBehaviour { }
