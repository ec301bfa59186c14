/*
 * Each frame with at least one touch, it copies the touches into a local array that is then
 * discarded.
 */
using System;
using UnityEngine;

[Serializable]
public class touchpad : MonoBehaviour
{
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch[] myTouches = Input.touches;
        }
    }
}
