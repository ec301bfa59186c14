using System;
using UnityEngine;

/// <summary>
/// Lives for 100 frames, so its range depends on frame rate.
/// </summary>
[Serializable]
public class projectile : MonoBehaviour
{
    public Rigidbody2D rb;
    public int age = 100;
    public GameObject splode;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        this.age--;
        if (age <= 0) Destroy(this.gameObject);
    }

    public virtual void OnCollisionEnter2D(Collision2D col)
    {
        // The enemy owner's copy deals 10 damage to every client's copy of the enemy; each copy
        // spawns the effect and removes itself.
        if (col.gameObject.tag == "Enemy")
        {
            PhotonView enemyView = (PhotonView) col.gameObject.GetComponent(typeof(PhotonView));
            if (enemyView.isMine) enemyView.RPC("damage", PhotonTargets.All, 10);
            Instantiate(splode, transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
    }
}
