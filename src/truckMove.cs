/*
 * Runs the truck cabin. Each frame it eases a health bar toward truckHealth, ends the session when
 * health runs out, spawns enemies on a countdown, and pushes the cabin with two wheel forces. The
 * wheel state in wheelSpin and wheelAngle is set by the move RPC that a seated driver sends, and
 * OnPhotonSerializeView streams the same two values. occupy, unOccupy and damage are RPCs, so
 * every client's copy updates seat state and health together.
 */
using System;
using UnityEngine;

[Serializable]
public class truckMove : MonoBehaviour
{
    public float leftWheel;
    public float rightWheel;
    public float engine;
    public Rigidbody2D rigidBody;
    public int enemyCount;
    public float wheelAngle;
    public float wheelSpin;
    public float smoothing;
    public float turnRange;
    public PhotonView photonView;
    public int truckHealth = 100;
    public float hscale = 1f;
    public float hdiv;
    public GameObject healthbar;
    public bool isOccupied;
    public int spawn = 5000;

    public virtual void Start()
    {


        wheelAngle = 0;
        wheelSpin = 0;
    }

    public virtual void Update()
    {

        // The bar scale closes 10% of the gap to the health fraction each frame. At health 50 with
        // hscale 1, the next frame gives 0.95.
        hscale = Mathf.Lerp(hscale, this.truckHealth / 100f, 0.1f);
        float barWidth = hscale * Camera.main.orthographicSize / 7;

        Vector3 barScale = this.healthbar.transform.localScale;
        barScale.x = barWidth;
        this.healthbar.transform.localScale = barScale;
        barScale = this.healthbar.transform.localScale;
        barScale.y = Camera.main.orthographicSize / 7;
        this.healthbar.transform.localScale = barScale;
        Vector3 barPosition = this.healthbar.transform.localPosition;
        // hdiv adds random vertical jitter to the bar after a hit. After 10 damage, the random
        // range reaches atan(1)/5 ≈ 0.157 of the camera size, then shrinks as hdiv decays by 5%
        // per frame.
        barPosition.y =
            (-0.75f + UnityEngine.Random.Range(0, Mathf.Atan(hdiv/10) / 5)) * Camera.main.orthographicSize;
        this.healthbar.transform.localPosition = barPosition;
        ((SpriteRenderer) this.healthbar.GetComponent(typeof(SpriteRenderer))).color =
            new Color(Mathf.Clamp(2 - this.hscale * 2, 0, 1), Mathf.Clamp(this.hscale * 2, 0, 1), 0);
        if (this.truckHealth <= 0)
        {
            PhotonNetwork.Disconnect();
            // The frame blocks until Photon reports it is disconnected before the gameover scene
            // loads.
            while (PhotonNetwork.connected)
            {
                // Wait.
            }
            Application.LoadLevel("gameover");
        }
        this.hdiv = Mathf.Lerp(this.hdiv, 0, 0.05f);
        // The countdown drops by 5 minus enemyCount each frame. With no enemies, the first spawn
        // comes after 1000 frames and later ones after 800; at five enemies the countdown stops,
        // and above five it rises.
        this.spawn -= 5 - this.enemyCount;
        GameObject enemy = null;
        if (this.spawn <= 0)
        {
            spawn = 4000;
            // Enemies appear 30 units behind the cabin, against its up direction, with their
            // BuzzerScript enabled on this client.
            enemy = PhotonNetwork.Instantiate("testEnemy",
                this.transform.position - this.transform.up * 30,
                Quaternion.identity, 0);
            ((BuzzerScript)enemy.GetComponent(typeof(BuzzerScript))).enabled = true;
            this.enemyCount++;
        }
        if (Input.GetKeyDown(KeyCode.B))
        {
            enemy = PhotonNetwork.Instantiate("testEnemy",
                this.transform.position - this.transform.up * 30, Quaternion.identity, 0);
            ((BuzzerScript)enemy.GetComponent(typeof(BuzzerScript))).enabled = true;
            this.enemyCount++;
        }

        if (Input.GetKeyDown(KeyCode.Q)) this.rigidBody.AddForce(this.transform.right * 40000);
        // Each wheel pushes along the cabin's up direction turned by wheelAngle, scaled by its own
        // factor, engine and wheelSpin, applied one unit to the side and one unit forward of the
        // centre.
        this.rigidBody.AddForceAtPosition(
            Quaternion.Euler(0, 0, wheelAngle) * this.transform.up * rightWheel * engine *
            wheelSpin,
            this.transform.right + this.transform.position + this.transform.up);
        this.rigidBody.AddForceAtPosition(
            Quaternion.Euler(0, 0, wheelAngle) * this.transform.up * leftWheel * engine *
            wheelSpin,
            -this.transform.right + this.transform.position + this.transform.up);
    }
    [PunRPC]
    public virtual void move(Vector2 mvmt,bool green)
    {
        // Any input with y of zero or more, including purely sideways input, eases wheelSpin
        // toward forward (1).
        if (mvmt == Vector2.zero) wheelSpin = Mathf.Lerp(wheelSpin, 0, this.smoothing);
        else if (mvmt.y >= 0) wheelSpin = Mathf.Lerp(wheelSpin, 1, this.smoothing);
        else if (mvmt.y < 0) wheelSpin = Mathf.Lerp(wheelSpin, -1, this.smoothing);
        // The steering target is the sideways input times turnRange, negated. With x = 1 and
        // turnRange 30, the angle eases toward -30 degrees.
        wheelAngle = Mathf.Lerp(wheelAngle, -mvmt.x * turnRange, this.smoothing);
    }
    [PunRPC]
    public virtual void occupy() => isOccupied = true;
    [PunRPC]
    public virtual void unOccupy() => isOccupied = false;
    [PunRPC]
    public virtual void damage(int d)
    {
        this.truckHealth -= d;
        this.hdiv += d;
    }
    public virtual void OnPhotonSerializeView(PhotonStream stream, object info)
    {
        if (stream.isWriting)
        {
            // The reading side must receive the values in the same order they are sent: spin
            // first, then angle.
            stream.SendNext(this.wheelSpin);
            stream.SendNext(wheelAngle);
        }
        else
        {
            wheelSpin = (float)stream.ReceiveNext();
            wheelAngle = (float)stream.ReceiveNext();
        }
    }
}
