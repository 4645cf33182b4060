/*
 * Floats the word up one unit while fading its child Text out over 0.8 s, then destroys the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public partial class CCoinsScaleWord
{
    IEnumerator StartAnime()
    {
        transform.DOMoveY(1f, 0.8f).SetRelative();
        GetComponentInChildren<Text>().canvasRenderer.FadeRawGraphicAlpha(0f, 0.8f);
        yield return new WaitForSeconds(0.8f);
        Destroy(gameObject);
    }
}
