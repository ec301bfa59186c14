/*
 * Loads the scene named "mainmenu" when onClick is invoked; Start and Update are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class returntomenu : MonoBehaviour
{
    public virtual void onClick() => Application.LoadLevel("mainmenu");

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
