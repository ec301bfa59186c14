using UnityEngine;


[System.Serializable]
public class enemyProjectile : MonoBehaviour
{
	public Rigidbody2D rb;
	/// <summary>
	/// Lifetime in frames, so real duration depends on frame rate.
	/// </summary>
	public int age = 100;
	public GameObject splode;
	public GameObject fire;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		age--;
		if(age <= 0)
			Destroy(gameObject);
	}

	public void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.tag == "truckPart")
		{
			Instantiate(splode, transform.position, Quaternion.identity);
			// Integer range 0..9, so only 9 passes: a 1-in-10 chance of fire.
			if (Random.Range(0,10) > 8)
        	{
        		GameObject fire1 = (GameObject)Instantiate(fire, transform.position, Quaternion.identity);
        		// Parenting to the hit part keeps the fire moving with the truck.
        		fire1.transform.parent = col.transform;
        	}

			// Destroy is deferred to frame end, so the lines after still run.
			Destroy(gameObject);
			// Every client has its own copy of this bullet; only the truck owner's copy sends the damage.
			PhotonView truckView = (PhotonView)col.transform.parent.GetChild(0).gameObject.GetComponent(typeof(PhotonView));
			if(truckView.isMine)
				truckView.RPC("damage", PhotonTargets.All, 1);
			print(((truckMove)col.transform.parent.GetChild(0).gameObject.GetComponent(typeof(truckMove))).truckHealth);
		}
	}
}
