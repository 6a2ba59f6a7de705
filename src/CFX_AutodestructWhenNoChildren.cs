/*
 * Each frame, destroys its own GameObject once it has no children.
 */
using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour
{
    void Update()
    {
        if(transform.childCount == 0) {
            Object.Destroy(gameObject);
        }
    }
}
