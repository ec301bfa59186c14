using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class openlevels : MonoBehaviour {

	public void onClick()
	{
		Application.LoadLevel("levels");
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
