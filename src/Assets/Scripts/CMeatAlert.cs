/*
 * Blinks an alert by swapping the sprite between alert1 and alert2 every half second, for as long
 * as the object lives.
 */
using UnityEngine;
using System.Collections;

public class CMeatAlert : MonoBehaviour {

    public Sprite alert1;
    public Sprite alert2;
	// Use this for initialization
	void Start () {
        StartCoroutine(GoAlert());
	}

    IEnumerator GoAlert() {
        while(true) {
            GetComponent<SpriteRenderer>().sprite = alert1;
            yield return new WaitForSeconds(0.5f);
            GetComponent<SpriteRenderer>().sprite = alert2;
            yield return new WaitForSeconds(0.5f);
        }

    }
}
