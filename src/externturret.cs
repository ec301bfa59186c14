using UnityEngine;


[System.Serializable]
public class externturret : MonoBehaviour
{
	public GameObject Bullet;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	// Rotates the turret in the direction of the mouse
	Vector3 direction = Camera.main.ScreenToWorldPoint(Input.mousePosition);
	// Only x and y are used for the aim angle; z is overwritten before use.
	direction.z = 5.23f;
	direction.x = direction.x - transform.position.x;
	direction.y = direction.y - transform.position.y;
	float angle = Mathf.Atan2(direction.y, direction.x)*Mathf.Rad2Deg;
	// Turns at most 2 degrees per frame toward the cursor.
	transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(new Vector3(0f, 0f, angle)), 2f);
	
	if(Input.GetButtonDown("Fire1")){
		//fire a bullet
		GameObject bullet = Instantiate(Bullet, transform.position + transform.forward, transform.rotation) as GameObject;
		// Adds 10 units/s along the turret's facing to any velocity the prefab already has.
		bullet.GetComponent<Rigidbody2D>().velocity = bullet.GetComponent<Rigidbody2D>().velocity + (Vector2)(transform.rotation * Vector2.right * 10);
	}
	}
	
	public void move(){
	
	}
}
