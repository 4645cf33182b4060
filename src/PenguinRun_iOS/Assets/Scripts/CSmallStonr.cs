/*
 * Once the cube rises above this stone while its gravity scale is below 0.5, the stone gets a
 * small random push and gravity 2, so this happens only once.
 */
using UnityEngine;

public class CSmallStonr : MonoBehaviour {
    Rigidbody2D rigidBody;
    void Start () 
    {
        rigidBody=GetComponent<Rigidbody2D>();
    }
    void Update ()
    {
        if(CGameController.Instance().cube.transform.position.y>transform.position.y
        &&rigidBody.gravityScale<0.5f)
        {
            rigidBody.AddForce(new Vector2(Random.Range(-0.1f,0.1f),0.15f));
            rigidBody.gravityScale=2;
        }
	}
    void OnCollisionEnter2D(Collision2D coll)
    {
        
    }
}
