using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class opencredits : MonoBehaviour {

	public void onClick()
	{
		Application.LoadLevel("credits");
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
