/*
 * Drives one player riding a shared truck. Each frame it reads keyboard and touch input into a
 * movement vector, and the player either walks by force or sits at one of six station colliders
 * that Start finds on the truck. It also places the camera and the on-screen controls for the
 * current station. Start must run first, because it fills the stations and overlaps arrays and the
 * control transforms from fixed child indices of the main camera and the truck. Seats are shared
 * with truckMove and turretMove through Photon RPCs, and the driver seat forwards input through
 * the cabin's "move" RPC.
 */
using System;
using UnityEngine;

[Serializable]
public class playerMovement : MonoBehaviour
{
    public GameObject truck;
    public Rigidbody2D rigidBody;
    public PhotonView engine;
    public Rigidbody2D left;
    public Rigidbody2D right;
    public Rigidbody2D cabin;
    /// <summary>
    /// Start writes indices 0 to 5 into this array and 0 to 2 into overlaps, so both must be sized
    /// at least that large before Start runs.
    /// </summary>
    public Collider2D[] stations;
    public Collider2D[] overlaps;
    public float speed;
    public Transform knob;
    public Transform pad;
    public Transform greenBttn;
    public Transform redBttn;
    /// <summary>
    /// Holds -1 while the player walks freely, and otherwise holds an index into stations: 0 is the
    /// driver seat, 1 is the wide-view seat, and 2 to 5 are turret seats.
    /// </summary>
    public int station = -1;
    public bool isInTouch;
    public bool wasInTouch;
    public bool validMoveTouch;
    public bool red;
    public bool green;
    public Sprite me;
    public GameObject sprite;

    public virtual void Start()
    {
        this.tag = "Player";
        ((SpriteRenderer)this.sprite.GetComponent(typeof(SpriteRenderer))).sprite = this.me;


        // The pad, knob and two buttons are found by child order under the main camera, so
        // reordering those children changes which control is which.
        this.pad = Camera.main.transform.GetChild(0);
        this.knob = Camera.main.transform.GetChild(1);
        this.greenBttn = Camera.main.transform.GetChild(2);
        this.redBttn = Camera.main.transform.GetChild(3);
        this.truck = GameObject.FindGameObjectWithTag("Truck");
        this.cabin = this.truck.transform.GetChild(0).GetComponent<Rigidbody2D>();
        this.left = this.truck.transform.GetChild(1).GetComponent<Rigidbody2D>();
        this.right = this.truck.transform.GetChild(2).GetComponent<Rigidbody2D>();
        this.engine = (PhotonView)this.cabin.GetComponent(typeof(PhotonView));
        // Stations 0 and 1 sit on the cabin, stations 2 and 4 on the right part, and stations 3
        // and 5 on the left part; moveCamera relies on this mapping.
        this.stations[0] = (Collider2D)this.cabin.transform.GetChild(0).GetComponent(typeof(Collider2D));
        this.stations[1] = (Collider2D)this.cabin.transform.GetChild(1).GetComponent(typeof(Collider2D));
        this.stations[2] = (Collider2D)this.right.transform.GetChild(0).GetComponent(typeof(Collider2D));
        this.stations[3] = (Collider2D)this.left.transform.GetChild(0).GetComponent(typeof(Collider2D));
        this.stations[4] = (Collider2D)this.right.transform.GetChild(1).GetComponent(typeof(Collider2D));
        this.stations[5] = (Collider2D)this.left.transform.GetChild(1).GetComponent(typeof(Collider2D));
        this.overlaps[0] = (Collider2D)this.truck.transform.GetChild(0).transform.FindChild("cabinOverlap").GetComponent(typeof(Collider2D));
        this.overlaps[1] = (Collider2D)this.truck.transform.GetChild(1).transform.FindChild("leftOverlap").GetComponent(typeof(Collider2D));
        this.overlaps[2] = (Collider2D)this.truck.transform.GetChild(2).transform.FindChild("rightOverlap").GetComponent(typeof(Collider2D));
    }

    public virtual void Update()
    {
        // If the player touches none of the three overlap areas, it is moved to station 0, which
        // puts a player who has left the truck back on the cabin.
        if (!this.rigidBody.IsTouching(this.overlaps[0]) && !this.rigidBody.IsTouching(this.overlaps[1]) &&
            !this.rigidBody.IsTouching(this.overlaps[2]))
            this.transform.position = this.stations[0].transform.position;
        
        // getMovement must run before enterStation, because it sets the green and red flags that
        // enterStation reads; moveCamera runs after so the view follows a station change made in
        // this frame.
        Vector2 mvmt = this.getMovement();
        this.enterStation();
        this.moveCamera();
        if (station == -1) this.playerMove(mvmt);
        else
        {
            // While seated, the player is pinned to the station's position every frame instead of
            // moving by force.
            this.transform.position = this.stations[station].transform.position;
            // The RPC goes to every client, so each copy of the cabin's truckMove applies the same
            // input.
            if (station == 0) engine.RPC("move", PhotonTargets.All, mvmt, green);
            else
            {
                // Turret seats call turretMove directly on this client only, and station 1 sends
                // no movement at all.
                if (station > 1) ((turretMove) this.stations[station].GetComponent(typeof(turretMove))).move(mvmt, this.green);
            }
        }
    }

    public virtual void enterStation()
    {
        // Green only seats a player who is walking, so pressing it while seated does nothing here.
        if (this.green && station == -1)
        {
            for (int i = 0; i < this.stations.Length; i++)
            {
                if (this.rigidBody.IsTouching(this.stations[i]))
                {
                    // A touched station is taken if it is station 1, or if it is station 0 and the
                    // cabin's truckMove is free, or if it is 2 to 5 and its turretMove is free; an
                    // occupied station is skipped.
                    if (((i == 0 &&
                          !((truckMove) this.truck.transform.GetChild(0).gameObject.GetComponent(typeof(truckMove)))
                              .isOccupied) || (i > 1 &&
                                               !((turretMove) this.stations[i].gameObject.GetComponent(
                                                   typeof(turretMove))).isOccupied)) || i == 1) station = i;
                    else continue;

                    // Only the station taken gets the occupy RPC; the rest stay free.
                    if (i == 0) engine.RPC("occupy", PhotonTargets.All);
                    else
                    {
                        if (i > 1) ((PhotonView)this.stations[i].gameObject.GetComponent(typeof(PhotonView))).RPC("occupy", PhotonTargets.All);
                    }
                    // The loop stops at the first station taken, so when several are touched the
                    // lowest free index wins.
                    break;
                }
            }

        }
        // Red leaves any seat; station 1 sends no unOccupy because it was never marked occupied.
        // If green and red are both set in one frame, the player is seated and then freed at once.
        if (red)
        {
            if (station > 1) ((PhotonView)this.stations[station].gameObject.GetComponent(typeof(PhotonView))).RPC("unOccupy", PhotonTargets.All);
            else if (station == 0) engine.RPC("unOccupy", PhotonTargets.All);
            station = -1;
        }
    }

    public virtual void redAndGreen(int t)
    {
        // The 30 threshold is measured in screen pixels from each button's projected centre, so a
        // single touch can set both flags if the buttons are close enough.
        if ((Input.touches[t].position - (Vector2) Camera.main.WorldToScreenPoint(this.greenBttn.position)).magnitude < 30)
            this.green = true;
        if ((Input.touches[t].position - (Vector2) Camera.main.WorldToScreenPoint(this.redBttn.position)).magnitude < 30)
            this.red = true;
    }

    public virtual Vector2 getMovement()
    {
        Vector2 mvmt = Vector2.zero;
        this.wasInTouch = this.isInTouch;
        int touchIndex = -1;
        // Both flags are reset every frame from the E and R keys, and touches can only turn them
        // on, so a button counts only while it is held.
        this.green = Input.GetKey(KeyCode.E);
        this.red = Input.GetKey(KeyCode.R);


        for (int t = 0; t < Input.touches.Length; t++)
        {
            // Screen distance from the pad centre is divided by 50. For example, a touch 100
            // pixels to the right gives (2,0) with magnitude 2, below 5, so it is taken as the pad
            // touch. A touch 300 pixels away gives magnitude 6 and is tested against the buttons
            // instead.
            mvmt = (Input.touches[t].position - (Vector2) Camera.main.WorldToScreenPoint(this.pad.position)) / 50f;
            // When several touches fall on the pad, the last one in the list wins.
            if (mvmt.magnitude < 5)
                touchIndex = t;
            else redAndGreen(t);
        }


        // The value from the loop is discarded and recomputed from the chosen touch, so a stray
        // button touch never leaks into movement.
        if (touchIndex != -1)
            mvmt = (Input.touches[touchIndex].position - (Vector2) Camera.main.WorldToScreenPoint(this.pad.position)) /
                   50f;
        else
        {
            mvmt = Vector2.zero;
        }

        // Keys add unit steps on top of the touch vector, so W plus D gives (1,1) before clamping.
        if (Input.GetKey(KeyCode.W)) mvmt += Vector2.up;
        if (Input.GetKey(KeyCode.A)) mvmt += Vector2.left;
        if (Input.GetKey(KeyCode.S)) mvmt += Vector2.down;
        if (Input.GetKey(KeyCode.D)) mvmt += Vector2.right;
        // The result is clamped to length 1 but not scaled up. (1,1) becomes about (0.707,0.707),
        // while a touch giving (0.4,0) stays (0.4,0).
        if (mvmt.magnitude > 1) mvmt = mvmt.normalized;

        // The knob is drawn at most one world unit from the pad centre, turned by the player's
        // rotation.
        this.knob.position = this.pad.position + this.transform.rotation * mvmt;
        return mvmt;
    }
    public virtual void moveCamera()
    {
        if (station == -1)
        {
            // Each frame closes 30% of the gap to size 10, so the zoom eases in rather than
            // jumping.
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 10f, 0.3f);
            // Targets a weighted centre of the truck where the cabin counts half as much as each
            // side part. With left x at 0, right x at 10 and cabin x at 5, the target is
            // (0+10+2.5)/2.5 = 5, and the camera moves 90% of the way there each frame.
            float camMove = Mathf.Lerp(Camera.main.transform.position.x, (this.left.position.x +
                                                                          this.right.position.x +
                                                                          this.cabin.position.x * 0.5f) / 2.5f, 0.9f);
            Vector3 camTransform = Camera.main.transform.position;
            camTransform.x = camMove;


            Camera.main.transform.position = camTransform;
            camMove = Mathf.Lerp(Camera.main.transform.position.y,
                (this.left.position.y + this.right.position.y + this.cabin.position.y * 0.5f) / 2.5f, 0.9f);
            camTransform = Camera.main.transform.position;
            camTransform.y = camMove;
            Camera.main.transform.position = camTransform;
            // While walking, the view is tilted halfway between the left and right parts' angles.
            Camera.main.transform.rotation = Quaternion.Lerp(Quaternion.AngleAxis(left.rotation, Vector3.forward),
                Quaternion.AngleAxis(right.rotation, Vector3.forward), 0.5f);
        }
        else
        {
            if (station == 0)
            {
                // The driver view eases toward size 12 and turns 20% of the way toward the cabin's
                // angle each frame.
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 12, 0.3f);
                Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation,
                    Quaternion.AngleAxis(this.cabin.rotation, Vector3.forward), 0.2f);
                // Aims one unit ahead of the cabin along the camera's up direction.
                var camHop = Vector3.Lerp(Camera.main.transform.position,
                    this.cabin.position + (Vector2) Camera.main.transform.up, 0.9f);
                // The target is a 2D point with z 0, so the Lerp pulls z toward 0 (for example
                // from -10 to -1). Resetting z to -10 keeps the camera in front of the scene.
                camHop.z = -10;
                Camera.main.transform.position = camHop;
            }
            else if (station == 1)
            {
                // Station 1 follows the cabin with no offset.
                float camMove = Mathf.Lerp(Camera.main.transform.position.x, cabin.position.x, 0.9f);
                Vector3 camTransform = Camera.main.transform.position;
                camTransform.x = camMove;
                Camera.main.transform.position = camTransform;
                camMove = Mathf.Lerp(Camera.main.transform.position.y, cabin.position.y, 0.9f);
                camTransform = Camera.main.transform.position;
                camTransform.y = camMove;
                Camera.main.transform.position = camTransform;
                // Station 1 widens slowly toward size 50 at 5% per frame, and its rotation snaps
                // to the cabin's angle without easing.
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 50, 0.05f);
                Camera.main.transform.rotation = Quaternion.AngleAxis(cabin.rotation, Vector3.forward);
            }
            else if (station == 2)
            {
                float camMove = Mathf.Lerp(Camera.main.transform.position.x, right.position.x, 0.9f);
                Vector3 camTransform = Camera.main.transform.position;
                camTransform.x = camMove;
                Camera.main.transform.position = camTransform;
                camMove = Mathf.Lerp(Camera.main.transform.position.y, right.position.y, 0.9f);
                camTransform = Camera.main.transform.position;
                camTransform.y = camMove;
                Camera.main.transform.position = camTransform;

                // The offset is added after the eased follow, so the next frame's Lerp starts from
                // the shifted point. With a still target, the camera settles where 0.9 times the
                // gap equals the offset, about 5/0.9 ≈ 5.6 units behind the part.
                Camera.main.transform.position = Camera.main.transform.position - this.right.transform.up * 5;
                Camera.main.transform.rotation = Quaternion.AngleAxis(right.rotation, Vector3.forward);
            }
            else if (station == 3)
            {
                float camMove = Mathf.Lerp(Camera.main.transform.position.x, left.position.x, 0.9f);
                Vector3 camTransform = Camera.main.transform.position;
                camTransform.x = camMove;
                Camera.main.transform.position = camTransform;
                camMove = Mathf.Lerp(Camera.main.transform.position.y, left.position.y, 0.9f);
                camTransform = Camera.main.transform.position;
                camTransform.y = camMove;
                Camera.main.transform.position = camTransform;

                // Stations 2 to 5 keep whatever zoom was last set, and each shifts along a
                // different axis of its part: 5 units against up for 2 and 5, 3 units against
                // right for 3, and 3 units along right for 4.
                Camera.main.transform.position = Camera.main.transform.position - this.left.transform.right * 3;
                Camera.main.transform.rotation = Quaternion.AngleAxis(left.rotation, Vector3.forward);
            }
            else if (station == 5)
            {
                float camMove = Mathf.Lerp(Camera.main.transform.position.x, left.position.x, 0.9f);
                Vector3 camTransform = Camera.main.transform.position;
                camTransform.x = camMove;
                Camera.main.transform.position = camTransform;
                camMove = Mathf.Lerp(Camera.main.transform.position.y, left.position.y, 0.9f);
                camTransform = Camera.main.transform.position;
                camTransform.y = camMove;
                Camera.main.transform.position = camTransform;

                Camera.main.transform.position = Camera.main.transform.position - this.left.transform.up * 5;
                Camera.main.transform.rotation = Quaternion.AngleAxis(left.rotation, Vector3.forward);
            }
            else if (station == 4)
            {
                float camMove = Mathf.Lerp(Camera.main.transform.position.x, right.position.x, 0.9f);
                Vector3 camTransform = Camera.main.transform.position;
                camTransform.x = camMove;
                Camera.main.transform.position = camTransform;
                camMove = Mathf.Lerp(Camera.main.transform.position.y, right.position.y, 0.9f);
                camTransform = Camera.main.transform.position;
                camTransform.y = camMove;
                Camera.main.transform.position = camTransform;

                Camera.main.transform.position = Camera.main.transform.position + this.right.transform.right * 3;
                Camera.main.transform.rotation = Quaternion.AngleAxis(right.rotation, Vector3.forward);
            }
        }


        // The controls are children of the camera, so their local scale and position follow the
        // zoom and keep the same on-screen size. At size 10 the pad is 20 units wide at local
        // (-10, -7).
        Vector3 scale = this.pad.localScale;
        scale.x = Camera.main.orthographicSize * 2;
        this.pad.localScale = scale;
        scale = this.pad.localScale;
        scale.y = Camera.main.orthographicSize * 2;
        this.pad.localScale = scale;


        Vector3 pos = this.pad.localPosition;
        pos.x = -Camera.main.orthographicSize;
        this.pad.localPosition = pos;

        pos = this.pad.localPosition;
        pos.y = -Camera.main.orthographicSize * 0.7f;
        this.pad.localPosition = pos;

        // At size 10 the knob is scaled to 4, and both buttons are scaled to 8, with red at (11,
        // -7) and green at (9, -8).
        Vector3 scale2 = this.knob.localScale;
        scale2.x = Camera.main.orthographicSize * 0.4f;
        this.knob.localScale = scale2;
        scale2 = this.knob.localScale;
        scale2.y = Camera.main.orthographicSize * 0.4f;
        this.knob.localScale = scale2;
        scale = this.redBttn.localScale;

        scale.y = Camera.main.orthographicSize * 0.8f;
        this.redBttn.localScale = scale;
        scale = this.redBttn.localScale;
        scale.x = Camera.main.orthographicSize * 0.8f;
        this.redBttn.localScale = scale;
        pos = this.redBttn.localPosition;

        pos.x = Camera.main.orthographicSize * 1.1f;
        this.redBttn.localPosition = pos;

        pos = this.redBttn.localPosition;
        pos.y = -Camera.main.orthographicSize * 0.7f;
        this.redBttn.localPosition = pos;
        scale = this.greenBttn.localScale;

        scale.y = Camera.main.orthographicSize * 0.8f;
        this.greenBttn.localScale = scale;
        scale = this.greenBttn.localScale;
        scale.x = Camera.main.orthographicSize * 0.8f;
        this.greenBttn.localScale = scale;
        pos = this.greenBttn.localPosition;

        pos.x = Camera.main.orthographicSize * 0.9f;
        this.greenBttn.localPosition = pos;

        pos = this.greenBttn.localPosition;
        pos.y = -Camera.main.orthographicSize * 0.8f;
        this.greenBttn.localPosition = pos;
    }

    public virtual void playerMove(Vector2 mvmt)
    {
        // The force is the movement vector turned by the player's rotation and multiplied by
        // speed, so an input of zero adds no force.
        this.rigidBody.AddForce(this.transform.rotation * mvmt * this.speed);
        // Atan2 gives radians, the unit Quaternion.EulerAngles takes. With no input, the sprite
        // keeps its last heading.
        if (mvmt != Vector2.zero)
            this.sprite.transform.localRotation = Quaternion.EulerAngles(0, 0, Mathf.Atan2(mvmt.y, mvmt.x));
    }
}
