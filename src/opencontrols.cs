using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class opencontrols : MonoBehaviour {

	public void onClick()
	{
		Application.LoadLevel("controls");
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
