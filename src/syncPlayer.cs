/*
 * Syncs a player relative to its platform pa: the owner writes pa's name, its offset in pa's
 * rotated frame, velocity and child rotation, and other clients read them in that same order,
 * reparent and ease toward the offset.
 */
using UnityEngine;


[System.Serializable]
public class syncPlayer : MonoBehaviour
{
	public Rigidbody2D rb;
	public Vector3 targetPos;
	public Transform pa;
	public PhotonView pv;

	void Update()
	{
	// Each frame closes a tenth of the remaining gap.
	if (pv.isMine == false)
		transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 0.1f);
	}
	
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting) {
	        stream.SendNext(pa.name);
	        stream.SendNext(Quaternion.Inverse(pa.rotation) * (transform.position - pa.position));
			stream.SendNext(rb.velocity);
			stream.SendNext(transform.GetChild(0).rotation);
	    } else {
	        transform.parent = GameObject.Find((string)stream.ReceiveNext()).transform;
	        targetPos = (Vector3) stream.ReceiveNext();
			rb.velocity = (Vector2) stream.ReceiveNext();
			transform.GetChild(0).rotation = (Quaternion) stream.ReceiveNext();
        }
    }
}
