using UnityEngine;


[System.Serializable]
public class truckSynchronize : MonoBehaviour
{
	public truckMove eng;
	public Rigidbody2D[] rbs;
	public Transform[] transforms;
	
	/// <summary>
	/// Both ends must have the same array lengths and order, since values are read back purely by
	/// sequence.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, object info)
	{
		if(stream.isWriting)
		{
			//Walk through the parts and send the server Rigidbody2D data (velocity primarily)
			foreach(Rigidbody2D rb in rbs)
			{
				stream.SendNext(rb.velocity);
			}
			//Walk through the parts and send the server Transform data (position and rotation)
			foreach(Transform tf in transforms)
			{
				stream.SendNext(tf.position);
				stream.SendNext(tf.rotation);
			}
		}
		else
		{
			//Walk through Rigidbody2D, replacing client side Rigidbody2D values with server values
			foreach(Rigidbody2D rb in rbs)
			{
				rb.velocity = (Vector2)stream.ReceiveNext ();
			}
			//Walk through Transforms, replacing client side Transform values with server values
			foreach(Transform tf in transforms)
			{
				tf.position = (Vector3) stream.ReceiveNext ();
				tf.rotation = (Quaternion) stream.ReceiveNext ();
			}
		}
	}
}
