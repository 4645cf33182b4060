/*
 * Only holds references to a Text and a ParticleSystem.
 */
using UnityEngine;
using UnityEngine.UI;

public class CTrainIntroScript : MonoBehaviour {
	public Text trainText;
	public ParticleSystem jumpPar;
}
