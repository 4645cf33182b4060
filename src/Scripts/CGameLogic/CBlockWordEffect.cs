/*
 * DestorySelf removes this object's GameObject when called.
 */
using UnityEngine;

public class CBlockWordEffect : MonoBehaviour 
{
    public void DestorySelf()
    {
        Destroy(gameObject);
    }
}
