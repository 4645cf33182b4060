/*
 * Moves the camera vertically after a target, keeping its own x and z, with an optional starting
 * offset and a lower limit.
 */
using UnityEngine;

public class CCamFollow : MonoBehaviour 
{
    public bool followWithOffset;

    private Vector3 offset = new Vector3(0, 0, 0);

    public Transform target;

    public Vector3 velocity = new Vector3(2f, 2f, 2f);

    public float damp = 1;

    public float lowestFollowPointY = -999;

    public bool hasLowestPoint = true;

	// Use this for initialization
	void Start () 
    {
        // Without the offset, the camera aims at the target's own y.
        if (followWithOffset)
            offset = transform.position - target.position;
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        Vector3 movingPos = target.transform.position + offset;

        if (hasLowestPoint)
            movingPos.y = Mathf.Max(movingPos.y, lowestFollowPointY);

        movingPos.x = transform.position.x;
        movingPos.z = transform.position.z;

        if (CGameController.Instance().state == "fly")
        {
            transform.position = movingPos;
        }
        else
        {
            // SmoothDamp writes back into velocity each frame, so that field carries the motion
            // state between frames. In the fly state the camera snaps to the target instead.
            transform.position = Vector3.SmoothDamp(transform.position, movingPos, ref velocity, damp);
        }
	}
}
