/*
 * Holds the game's sound effect clips as public AudioClip fields.
 */
using UnityEngine;

public class CAudioManager : MonoBehaviour {
	public AudioClip getGift, fallWater, getHelmet, hoseSplash, coin, blackhole, waterOut, spring, relife, click, lostHelmet, forkFall, buyDone;
}
