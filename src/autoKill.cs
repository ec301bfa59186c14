using UnityEngine;

[System.Serializable]
public class autoKill : MonoBehaviour {

	private ParticleSystem ps;
	
	// Use this for initialization
	public void Start () {
		// Null when no ParticleSystem is attached; the object then stays alive.
		ps =(ParticleSystem) GetComponent(typeof(ParticleSystem));
	}
	
	// Update is called once per frame
	public void Update () {
	
		// Removes the object once all its particles have finished.
		if (ps != null && !ps.IsAlive())
			Destroy(gameObject);
	}
}
