using UnityEngine;


[System.Serializable]
public class netJs : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	// Clients only match with others using the same game version string.
	PhotonNetwork.ConnectUsingSettings ("0.1");
	/* Connects to the photon servers, using the settings specified in PhotonServerSettings. 
			ps: 0.1 is the version number of the game.*/
	}

	// Update is called once per frame
	void Update ()
	{
	}

	//ONGUI does printing.
	public void OnGUI()
	{
		GUILayout.Label(PhotonNetwork.connectionStateDetailed.ToString ());
	}

	//Do some network task
	public void OnJoinedLobby()
	{
	  // Joining a random room fails when none is open, which triggers the handler below.
	  PhotonNetwork.JoinRandomRoom();
	}

	public void OnJoinedRoom()
	{
	  // Only the locally created player gets movement enabled, so each client drives just its own.
	  GameObject player = PhotonNetwork.Instantiate("Player", Vector3.zero, Quaternion.identity, 0);
	  ((playerMovement)player.GetComponent(typeof(playerMovement))).enabled = true;
	}

	public void OnPhotonRandomJoinFailed()
	{
	  // A null name lets the server pick one.
	  PhotonNetwork.CreateRoom(null);
	}
}
