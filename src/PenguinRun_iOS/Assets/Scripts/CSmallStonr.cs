using UnityEngine;

public class CSmallStonr : MonoBehaviour {
    Rigidbody2D rigibody;
    void Start () 
    {
        rigibody=GetComponent<Rigidbody2D>();
    }
    void Update ()
    {
        if(CGameController.Instance().cube.transform.position.y>transform.position.y
        &&rigibody.gravityScale<0.5f)
        {
            rigibody.AddForce(new Vector2(Random.Range(-0.1f,0.1f),0.15f));
            rigibody.gravityScale=2;
        }
	}
    void OnCollisionEnter2D(Collision2D coll)
    {
        
    }
}
