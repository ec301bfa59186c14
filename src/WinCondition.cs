/*
 * On touching a Finish-tagged trigger, disconnects from Photon, waits, then loads the win scene.
 */
using UnityEngine;

[System.Serializable]
public class WinCondition : MonoBehaviour {

	public void OnTriggerEnter2D(Collider2D other)
	{
		if(other.tag == "Finish")
		{
			PhotonNetwork.Disconnect();
			while (PhotonNetwork.connected);
			Application.LoadLevel ("win");

		}
	}
}
