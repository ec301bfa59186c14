using UnityEngine;


[System.Serializable]
public class cameraMovement : MonoBehaviour
{
	/// <summary>
	/// Fields only; no per-frame behaviour is attached.
	/// </summary>
	public GameObject player;
	public Transform left, right;
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
