/*
 * Loads the scene named "Photon_test" when onClick is invoked; Start and Update are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class run_game : MonoBehaviour
{
    public virtual void onClick() => Application.LoadLevel("Photon_test");

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }
}
