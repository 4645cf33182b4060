using UnityEngine;

public class CCharactersUpdater : MonoBehaviour 
{

    public Transform chaPrefab;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
