/*
 * Pulls a Player-tagged collider inside this trigger toward this body's velocity at that point,
 * matches its rotation, and sets its syncPlayer pa to this transform.
 */
using UnityEngine;


[System.Serializable]
public class playerFriction : MonoBehaviour
{
	public Rigidbody2D rigidBody;
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void OnTriggerStay2D(Collider2D col)
	{
		if(col.tag == "Player")
		{
			col.attachedRigidbody.AddForce((rigidBody.GetPointVelocity(col.transform.position) - col.attachedRigidbody.velocity) * 0.0005f);
			col.transform.rotation = transform.rotation;
			((syncPlayer)col.GetComponent(typeof(syncPlayer))).pa = transform;
		}
	}
}
