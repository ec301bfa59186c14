using UnityEngine;


[System.Serializable]
public class BasicAIMovement : MonoBehaviour
{
	public GameObject player;
	public Rigidbody2D body;
	public double maxV;
	public double relativeXOffset;
	public double relativeYOffset;
	public int fireRate;
	public int fireTimer;
	
	// Use this for initialization
	void Start ()
	{
		// Nonpositive inspector values fall back to defaults: fireRate 10 frames and maxV 1.
		if(fireRate <= 0)
			fireRate = 10;
		fireTimer = fireRate;
		if(!(maxV > 0))
			maxV = 1;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Set offset in ship's local coordinate system
		Vector2 offset = new Vector2((float)relativeXOffset,(float)relativeYOffset);
		//Fetch position: offset position vector
		Vector3 playerPosition = player.transform.position;
		Quaternion playerRotation = player.transform.rotation;
		Vector3 thisPosition = this.transform.position;
		// Rotating the offset by the player's rotation keeps the hold point fixed relative to the
		// player as it turns.
		Vector3 offsetPositionVector = playerRotation * offset;
		float xOffset = offsetPositionVector.x;
		float yOffset = offsetPositionVector.y;
		//Calculate global position offset from target
		float positionMagnitude;
		positionMagnitude = Mathf.Sqrt(Mathf.Pow(((playerPosition.x + xOffset) - thisPosition.x),2f) + Mathf.Pow((playerPosition.y + yOffset) - thisPosition.y,2f));
		//Calculate rate of approach (also calculate the angle of approach)
		double approachRate = maxV*(1-Mathf.Exp(-positionMagnitude/5))-1;
		// The bearing from this ship to the hold point.
		float dirApproach = Mathf.Atan2(playerPosition.y + yOffset - thisPosition.y, playerPosition.x + xOffset - thisPosition.x);

		//Fetch angle manipulation for the AI
		float currentRot = 2 * (float) System.Math.PI * this.transform.rotation.eulerAngles.z /360;
		float shipDir = Mathf.DeltaAngle(360 * dirApproach/(2 * (float) System.Math.PI), 360 * currentRot/(2 * (float) System.Math.PI));
		double xVelocity1 = approachRate * Mathf.Sin(currentRot);
		double yVelocity1 = approachRate * Mathf.Cos(currentRot);

		// At exactly 0 both branches run, so the -1 and +1 degree turns cancel.
		if (shipDir >= 0)
		{
			this.transform.rotation = Quaternion.Euler(0f, 0f, (transform.rotation.eulerAngles.z - 1) % 360);
		}
		if (shipDir <= 0)
		{
			this.transform.rotation = Quaternion.Euler(0f, 0f, (transform.rotation.eulerAngles.z + 1) % 360);
		}
		// Cos goes to x and sin to y, so the velocity runs along the ship's local +x axis.
		body.velocity = new Vector2 ((float)yVelocity1, (float)xVelocity1);
		
		fireTimer--;
		// Counts frames, not seconds; a shot is only possible once every fireRate frames.
		if(fireTimer == 0)
		{
			if(inPosition(positionMagnitude))
				fireProjectile();
			fireTimer = fireRate;
		}
	}
	
	public bool inPosition(double distance2Player)
	{
		return distance2Player < 15;
	}
	
	public void fireProjectile()
	{
		Debug.Log ("BANG");
	}
}
