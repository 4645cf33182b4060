/*
 * Labels one background segment with metre marks, five per segment, and drives the score as the
 * player climbs. Start numbers each child Text from the segment index held by CGameController and
 * places best-score and last-score markers beside the matching marks, using CLogicController's
 * player data. Update compares the cube's height with this segment and with each label. Passing a
 * label above the current score raises gameScore, and reaching a segment with a different bgType
 * swaps the music and posts notifications.
 */
using UnityEngine;
using UnityEngine.UI;

public class CBackgrounder : MonoBehaviour
{
    private Text[] texts;

    private int mIndex;

    public Transform lastTimePrefab;

    public Transform bestPrefab;

    public string bgType;

    private void Start()
    {
        mIndex = CGameController.Instance().currentIndexOfBackground;

        texts = GetComponentsInChildren<Text>();
        for(int i = 0; i < texts.Length; i++)
        {
            Text t = texts[i];

            // Distances follow the order of the Text array, so with mIndex 2 the labels read 11,
            // 12, 13 and so on.
            int dis = mIndex * 5 + i + 1;

            t.text = dis.ToString() + " m";

            // The mark at distance 1 never gets a marker, so a best or last score of 1 shows none.
            if (dis == CLogicController.Instance.playerData.bestScore && dis != 1)
            {
                Vector3 pos = t.transform.position;
                pos.x = 1.45f;
                Transform best = Instantiate(bestPrefab, pos, Quaternion.identity) as Transform;
                best.parent = transform;
            }

            if (dis == CLogicController.Instance.playerData.lastScore && dis != 1)
            {
                Vector3 pos = t.transform.position;

                Bounds camBounds = ROHelper.ViewPortInCamWorldBounds(null);

                // The stored x offset is used as an absolute x and clamped so the marker stays
                // left of the camera's right edge, while y is the label's height shifted by the
                // stored y offset.
                pos.x = Mathf.Min(CLogicController.Instance.playerData.lastOffset.x, camBounds.max.x);
                pos.y += CLogicController.Instance.playerData.lastOffset.y;

                Transform last = Instantiate(lastTimePrefab, pos, Quaternion.identity) as Transform;
                last.parent = transform;


                // A marker on the right half of the view hides its "right" child; otherwise it
                // hides its "left" child.
                if (pos.x >= ROHelper.ViewPortInCamWorldBounds(null).center.x)
                {
                    Transform right = last.Find("right");
                    right.gameObject.SetActive(false);
                }
                else
                {
                    Transform left = last.Find("left");
                    left.gameObject.SetActive(false);
                }
            }
        }
    }

    private void Update()
    {
        // The score is read once per frame, so if several labels are passed in one frame, each
        // raises gameScore in turn and posts its own GameScoreChanged.
        int score = CGameController.Instance().gameScore;
    	if(CGameController.Instance().cube.transform.position.y > transform.position.y)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                Text t = texts[i];

                int dis = mIndex*5 + i + 1;

                if (CGameController.Instance().cube.transform.position.y > t.transform.position.y && score < dis)
                {
                    CGameController.Instance().gameScore = dis;
                    NotificationCenter.DefaultCenter.PostNotification(this, "GameScoreChanged");
                    // The music changes only when bgType differs from the last one recorded, so
                    // segments of the same type keep the clip playing. A bgType matching none of
                    // the branches changes no clip but still posts BackgroundTypeChanged.
                    if (CGameController.Instance().lastBackgroundState != bgType)
                    {
                        CGameController.Instance().lastBackgroundState = bgType;

                        if (bgType == string.Empty)
                        {
                            CGameController.Instance().transform.parent.GetComponent<AudioSource>().clip = Resources.Load("bg01") as AudioClip;
                            CGameController.Instance().transform.parent.GetComponent<AudioSource>().Play();
                        }
                        else if (bgType == "blue")
                        {
                            CGameController.Instance().transform.parent.GetComponent<AudioSource>().clip = Resources.Load("bg02") as AudioClip;
                            CGameController.Instance().transform.parent.GetComponent<AudioSource>().Play();
                        }
                        else if (bgType == "grey")
                        {
                            CGameController.Instance().transform.parent.GetComponent<AudioSource>().clip = Resources.Load("bg03") as AudioClip;
                            CGameController.Instance().transform.parent.GetComponent<AudioSource>().Play();
                        }

                        NotificationCenter.DefaultCenter.PostNotification(this, "BackgroundTypeChanged");
                    }
                }
            }
        }
    }
}
