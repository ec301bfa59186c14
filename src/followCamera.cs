/*
 * Tiles a background around the camera: once the camera is more than 5 units past this tile on an
 * axis, a copy of bkg is placed 30 units that way. The up, down, left and right flags mark sides
 * that already have a neighbour, so each side spawns at most once.
 */
using UnityEngine;


[System.Serializable]
public class followCamera : MonoBehaviour
{
	public GameObject bkg;
	public bool up, left, right, down;
	// Use this for initialization
	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		GameObject newLand = null;
		followCamera newLandFollow = null;
		// The else-if chain spawns at most one tile per frame; with the camera 6 up and 6 right,
		// the upper tile comes first and the right one a frame later.
		if(Camera.main.transform.position.y - transform.position.y > 5 && up == false)
		{
			up = true;
			newLand = (GameObject)Instantiate(bkg, transform.position + Vector3.up *30, Quaternion.identity);
			newLandFollow = (followCamera)newLand.GetComponent(typeof(followCamera));
			// The new tile already has this tile below it, and copies left, right and bkg so it
			// can keep tiling.
			newLandFollow.down = true;
			newLandFollow.left = left;
			newLandFollow.right = right;
			newLandFollow.bkg = bkg;
		}
		else if(Camera.main.transform.position.y - transform.position.y < -5 && down == false)
		{
			down = true;
			newLand = (GameObject)Instantiate(bkg, transform.position - Vector3.up *30, Quaternion.identity);
			newLandFollow = (followCamera)newLand.GetComponent(typeof(followCamera));
			newLandFollow.up = true;
			newLandFollow.left = left;
			newLandFollow.right = right;
			newLandFollow.bkg = bkg;
		}
		else if(Camera.main.transform.position.x - transform.position.x > 5 && right == false)
		{
			right = true;
			newLand = (GameObject)Instantiate(bkg, transform.position + Vector3.right *30, Quaternion.identity);
			newLandFollow = (followCamera)newLand.GetComponent(typeof(followCamera));
			newLandFollow.left = true;
			newLandFollow.up = up;
			newLandFollow.down =down;
			newLandFollow.bkg = bkg;
		}
		else if(Camera.main.transform.position.x - transform.position.x < -5 && left == false)
		{
			left = true;
			newLand = (GameObject)Instantiate(bkg, transform.position - Vector3.right *30, Quaternion.identity);
			newLandFollow = (followCamera)newLand.GetComponent(typeof(followCamera));
			newLandFollow.right = true;
			newLandFollow.up = up;
			newLandFollow.down =down;
			newLandFollow.bkg = bkg;
		}
	}
}
