/*
 * Each frame sets pointerId to 0 while any touch is on screen and to -1 otherwise.
 */
using UnityEngine;

public class TableDragFlip : MonoBehaviour
{
    public int pointerId;

    void Update()
    {
        if (Input.touchCount > 0)
        {
            pointerId = 0;
        }else{
            pointerId = -1;
        }
    }

    void OnMouseDrag()
    {
        Vector3 mousePosition = Input.mousePosition;
    }

}
