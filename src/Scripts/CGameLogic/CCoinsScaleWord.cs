using UnityEngine;

public partial class CCoinsScaleWord : MonoBehaviour 
{

	// Use this for initialization
	void Start () 
    {
        StartCoroutine(StartAnime());
	}
}
