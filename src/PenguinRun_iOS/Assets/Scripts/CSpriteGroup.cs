/*
 * Sets one alpha on every active SpriteRenderer under this object and keeps each color's RGB.
 * Renderers added later keep their own alpha until alpha is set again.
 */
using UnityEngine;

public class CSpriteGroup : MonoBehaviour {
	
	float _alpha=1;
	public float alpha
	{
		get{return _alpha;}
		set{SetGroupAlpha(value);_alpha=value;}
	}
	void Start () {
	
	}
    public void SetGroupAlpha(float groupAlpha)
    {
        
        foreach(SpriteRenderer sprite in this.GetComponentsInChildren<SpriteRenderer>())
        {
            Color color=sprite.color;
            color.a=groupAlpha;
            sprite.color=color;
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
