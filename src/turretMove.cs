/*
 * Aims a networked turret toward a requested direction, keeps its local rotation inside an angle
 * window, and fires bursts of bullets through a Photon RPC so every client spawns them. Update is
 * empty, so move does nothing unless it is called from elsewhere. Each call to move counts
 * shot_delay down once, which makes speed a cooldown measured in calls. OnPhotonSerializeView
 * sends the owner's local rotation to other clients.
 */
using System;
using UnityEngine;

[Serializable]
public class turretMove : MonoBehaviour
{
    public GameObject Bullet;

    public Rigidbody2D rb;

    public int speed;

    public int shot_delay;

    public float max_angle;

    public float min_angle;

    public int shots;

    public float spread;

    public bool isOccupied;

    public GameObject Net;

    public virtual void Start()
    {
        // With speed 3, three calls count shot_delay down to 0, so the first volley comes on the
        // fourth call.
        shot_delay = speed;
        Net = GameObject.Find("Net");
    }

    public virtual void Update()
    {
    }

    public virtual void move(Vector2 mvmt, bool green)
    {
        Vector3 eulerAngles;
        // Input angle in degrees, made relative to the body's heading: input (0,1) gives 90, and a
        // body at 30 makes it 120.
        float angle = Mathf.Atan2(mvmt.y, mvmt.x) * 180 / Mathf.PI;
        angle += rb.rotation;
        // Zero input keeps the current aim. Otherwise the turret turns at most 2 degrees per call.
        if (mvmt != Vector2.zero)
        {
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(new Vector3(0, 0, angle)), 2);
        }

        // If max_angle is not above min_angle, the window wraps through 0. With min 300 and max
        // 60, the gap's midpoint is 180: angles 180 to 300 snap to min and angles 60 to 180 snap
        // to max.
        if (max_angle > min_angle)
        {
            if (transform.localRotation.eulerAngles.z < min_angle)
            {
                Quaternion localRotation = transform.localRotation;
                eulerAngles = localRotation.eulerAngles;
                eulerAngles.z = min_angle;
                localRotation.eulerAngles = eulerAngles;
                transform.localRotation = localRotation;
            }
            else if (transform.localRotation.eulerAngles.z > max_angle)
            {
                Quaternion localRotation = transform.localRotation;
                eulerAngles = localRotation.eulerAngles;
                eulerAngles.z = max_angle;
                localRotation.eulerAngles = eulerAngles;
                transform.localRotation = localRotation;
            }
        }
        else if (transform.localRotation.eulerAngles.z < min_angle && transform.localRotation.eulerAngles.z > (max_angle + min_angle) / 2)
        {
            Quaternion localRotation = transform.localRotation;
            eulerAngles = localRotation.eulerAngles;
            eulerAngles.z = min_angle;
            localRotation.eulerAngles = eulerAngles;
            transform.localRotation = localRotation;
        }
        else if (transform.localRotation.eulerAngles.z > max_angle && transform.localRotation.eulerAngles.z < (max_angle + min_angle) / 2)
        {
            Quaternion localRotation = transform.localRotation;
            eulerAngles = localRotation.eulerAngles;
            eulerAngles.z = max_angle;
            localRotation.eulerAngles = eulerAngles;
            transform.localRotation = localRotation;
        }

        if (shot_delay <= 0)
        {
            // When green is false the counter stays at 0, so the next call with green true fires
            // at once.
            if (green)
            {
                // Sends one RPC per shot, from one unit along transform.right, each turned by a
                // random amount within plus or minus spread degrees.
                for (int shot = 0; shot < shots; shot++)
                {
                    ((PhotonView)GetComponent(typeof(PhotonView))).RPC("fire", PhotonTargets.All, transform.position + transform.right, transform.rotation * Quaternion.AngleAxis(UnityEngine.Random.Range(-spread, spread), Vector3.forward));
                }

                shot_delay = speed;
            }
        }
        else
        {
            shot_delay--;
        }
    }

    [PunRPC]
    public virtual void fire(Vector3 pos, Quaternion rot)
    {
        // The bullet inherits the body's velocity at the turret and adds 10 units per second along
        // its own right axis.
        GameObject obj = (GameObject)Instantiate(Bullet, pos, rot);
        ((Rigidbody2D)obj.GetComponent(typeof(Rigidbody2D))).velocity = rb.GetPointVelocity(transform.position) + (Vector2)(obj.transform.rotation * Vector2.right * 10f);
    }

    [PunRPC]
    public virtual void occupy()
    {
        isOccupied = true;
    }

    [PunRPC]
    public virtual void unOccupy()
    {
        isOccupied = false;
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, object info)
    {
        if (stream.isWriting)
        {
            // The reading branch casts to Quaternion, so writer and reader must agree on this one
            // value.
            stream.SendNext(transform.localRotation);
        }
        else
        {
            transform.localRotation = (Quaternion)stream.ReceiveNext();
        }
    }
}
