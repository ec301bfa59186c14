using UnityEngine;


[System.Serializable]
public class BuzzerScript : MonoBehaviour
{
	public GameObject player;
	public Rigidbody2D body;
	public PhotonView n;
	public GameObject enemyBullet;
	public double maxV;
	public double relativeXOffset;
	public double relativeYOffset;
	public int fireRate;
	public int fireTimer;
	public int health = 100;
	public double Velocity, Angle, prevRotation, adj, other, castdist;
	public GameObject splode;
	
	// Use this for initialization
	void Start ()
	{
		if(health <= 0)
			PhotonNetwork.Destroy(gameObject);
		// Needs an object tagged "Truck" whose first child is the player; otherwise this throws.
		player = GameObject.FindGameObjectWithTag("Truck").transform.GetChild(0).gameObject;
		if(fireRate <= 0)
			fireRate = 10;
		fireTimer = fireRate;
		if(!(maxV > 0))
			maxV = 1;
		// Integer Random.Range excludes the max: X offset is 5..14, Y offset -10..-1.
		relativeXOffset = Random.Range(5, 15);
		relativeYOffset = Random.Range(-10, 0);
		// Yields -1 or 0, so about half the spawns mirror to the left side.
		int left = Random.Range(-1, 1);
		if(left < 0)
			relativeXOffset = -relativeXOffset;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Any position at or left of x = 116 is put back at (117, -5).
		if(transform.position.x <= 116)
			transform.position = new Vector3(117, -5, transform.position.z);
		if(Input.GetKeyDown(KeyCode.P))
		{
			n.RPC ("damage", PhotonTargets.All, 100);
		}

		// Set offset in ship's local coordinate system
		Vector2 offset = new Vector2((float)relativeXOffset,(float)relativeYOffset);
		//Fetch position: offset position vector
		Vector3 playerPosition = player.transform.position;
		Quaternion playerRotation = player.transform.rotation;
		Vector3 thisPosition = this.transform.position;
		Vector3 offsetPositionVector = playerRotation * offset;

		// The own collider is turned off so the rays below cannot hit this ship; it must be
		// re-enabled afterwards.
		Collider2D col = GetComponent<Collider2D>();
		col.enabled = false;
		Vector3 fwd = transform.rotation * new Vector2(10, 0); //forward rotation vector
		Vector3 fwd1 = transform.rotation * new Vector2(5, 1); //forward rotation vector
		Vector3 fwd2 = transform.rotation * new Vector2(5, -1); //forward rotation vector
		RaycastHit2D hit = Physics2D.Raycast(thisPosition, fwd, 10); //cast the ray
		RaycastHit2D hit1 = Physics2D.Raycast(thisPosition, fwd1, 5);
		RaycastHit2D hit2 = Physics2D.Raycast(thisPosition, fwd2, 5);
		col.enabled = true;
		Vector3 cross = Vector3.Cross(fwd, hit.normal);
		
		float xOffset = offsetPositionVector.x;
		float yOffset = offsetPositionVector.y;
		//Calculate global position offset from target
		float positionMagnitude;
		positionMagnitude = Mathf.Sqrt(Mathf.Pow(((playerPosition.x + xOffset) - thisPosition.x),2f) + Mathf.Pow((playerPosition.y + yOffset) - thisPosition.y,2f));
		float adjust = 0;
		// A distance of 0 means the forward ray hit nothing.
		if(hit.distance != 0) {
			// Closer obstacles slow harder: a hit at 2 gives 5, anything under 1 is clamped to 10.
			adjust = 10 / hit.distance;
			adjust = Mathf.Clamp(adjust, 0, 10);
		}
		//Calculate rate of approach (also calculate the angle of approach)
		double approachRate = maxV*(1-Mathf.Exp(-positionMagnitude/5))-1 - adjust;
		Velocity = approachRate;
		adj = adjust;
		castdist = hit.distance;
		other = maxV*(1-Mathf.Exp(-positionMagnitude/5))-1;
		// The bearing to the hold point steers; dirApproach2 is the bearing to the player itself.
		float dirApproach = Mathf.Atan2(playerPosition.y + yOffset - thisPosition.y, playerPosition.x + xOffset - thisPosition.x);
		float dirApproach2 = Mathf.Atan2(playerPosition.y - thisPosition.y, playerPosition.x - thisPosition.x); 

		//Fetch angle manipulation for the AI
		float currentRot = 2 * (float) System.Math.PI * this.transform.rotation.eulerAngles.z /360;
		float shipDir = Mathf.DeltaAngle(360 * dirApproach/(2 * (float) System.Math.PI), 360 * currentRot/(2 * (float) System.Math.PI));
		Angle = shipDir;
		double xVelocity1 = approachRate * Mathf.Sin(currentRot);
		double yVelocity1 = approachRate * Mathf.Cos(currentRot);

		float oldRot = transform.rotation.eulerAngles.z;

		// && binds tighter than ||, so a side-ray hit alone is enough to turn.
		if (cross.z <= 0 && hit.distance != 0 || hit2.distance != 0)
			transform.Rotate(new Vector3(0, 0, 1));
		else if (cross.z >= 0 && hit.distance != 0 || hit1.distance != 0)
			transform.Rotate(new Vector3(0, 0, -1));
		else if (shipDir >= 0)
		{
			transform.Rotate(new Vector3(0, 0, -1));
			Debug.Log("RIGHT");
		}
		else if(shipDir < 0)
		{
			Debug.Log("LEFT");
			transform.Rotate(new Vector3(0, 0, 1));
		}
		prevRotation = oldRot;
		body.velocity = new Vector2 ((float)yVelocity1, (float)xVelocity1);
		
		fireTimer--;
		if(fireTimer == 0)
		{
			// Only the owner fires; the range check uses distance to the player itself, not to the hold point.
			if(n.isMine && inPosition(Mathf.Sqrt(Mathf.Pow(((playerPosition.x) - thisPosition.x),2f) + Mathf.Pow((playerPosition.y) - thisPosition.y,2f))))
				n.RPC("fireProjectile", PhotonTargets.All, dirApproach2);
			fireTimer = fireRate;
		}
	}
	
	public bool inPosition(double distance2Player)
	{
		return distance2Player < 15;
	}
	
	/// <summary>
	/// Sent to all clients, so every client spawns its own bullet with its own random spread.
	/// </summary>
	[PunRPC]
	public void fireProjectile(float angle)
	{
		GameObject temp = (GameObject) Instantiate(enemyBullet, transform.position, transform.rotation);
		// EulerAngles takes radians, matching the Atan2 result passed in.
		temp.transform.rotation = Quaternion.EulerAngles(0, 0, angle);
		temp.transform.Rotate(0, 0, Random.Range(-15,15));
		//Add velocity in the direction its facing
		temp.GetComponent<Rigidbody2D>().velocity = (temp.transform.rotation * Vector2.right * 10 + (Vector3)body.velocity);
	}

	[PunRPC]
	public void damage(int d)
	{
		// Runs on every client; each one updates its own enemyCount and destroys its local copy.
		health -= d;
		if (health <= 0) {
			player.GetComponent<truckMove>().enemyCount = player.GetComponent<truckMove>().enemyCount - 1; 
			Instantiate(splode, transform.position, transform.rotation);
			Destroy (gameObject);
		}
	}
}
