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
    public void SetGroupAlpha(float ap)
    {
        
        foreach(SpriteRenderer sprite in this.GetComponentsInChildren<SpriteRenderer>())
        {
            Color px=sprite.color;
            px.a=ap;
            sprite.color=px;
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
