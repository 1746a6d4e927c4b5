/*
 * Drives one pitched ball in batting play. On start it looks up its partners by tag and launches
 * itself toward the object tagged PointM. Each physics step it waits for the player's swing flag
 * while the ball is inside a narrow x window, then turns the swipe into a hit impulse and a follow
 * camera. Collisions and the foul trigger record how the play ended in shared flags. Each ending
 * starts a delayed coroutine that adds the score to GameManager and asks Controller to reset.
 */
using UnityEngine;
using System.Collections;

public class BallMove : MonoBehaviour
{

    public bool isMove;
    public GameObject movePoint;
    public Vector3 MoveTowards;

    public PlayerStrike playerScript;
    public Controller ContScript;

    public GameObject MainCamera;
    public GameObject followBallCam;
    public GameObject CamPosi;
    public Vector3 elevation;

    public GameObject StrikePosi;

    private bool isStrike;


    private bool isDecided = false;
    private bool isGroundtouch = false;
    private bool isFoul = false;
    private bool isKeeper = false;

    private Vector3 groundBump;

    private float forceFac;

    private int Score = 0;


    public void Ball()
    {
        isMove = true;
    }

    // Use this for initialization
    void Start()
    {
        // These lookups must come first because MoveBall, called at the end of Start, reads
        // movePoint straight away.
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerStrike>();
        ContScript = GameObject.FindGameObjectWithTag("GameController").GetComponent<Controller>();
        movePoint = GameObject.FindGameObjectWithTag("PointM");

        MainCamera = ContScript.MainCamera;
        StrikePosi = GameObject.FindWithTag("strikeposi");
        followBallCam = ContScript.FollowCam;
        
        MoveBall();

    }

    void Update()
    {
    }

    #region pitch_methods

    private void MoveBall()
    {
        MoveTowards = movePoint.transform.position - gameObject.transform.position;

        // Integer Random.Range excludes its upper bound, so playRandom is 0, 1 or 2. During the
        // first two balls (TotalBallPlayed under 2) a 2 becomes 1, so only the two slower speeds
        // can occur.
        int playRandom = Random.Range(0,3);
        float forceRandom = 0.2f;

        if(GameManager.Instance.TotalBallPlayed < 2)
            {
                 if(playRandom == 2)
                 {
                    playRandom = 1;
                 }
            }

        
        
        if(playRandom == 0)
            {
                forceRandom = 0.20f;
            }
          else if(playRandom == 1)
            {
                 forceRandom = 0.25f;
            }
          else if(playRandom == 2)
             {
                 forceRandom = 0.33f;
               }

        // The launch impulse is the vector from the ball to movePoint scaled by 0.20, 0.25 or
        // 0.33, so a point 40 units away gives 8, 10 or about 13.2. The upward constant force is
        // set to 5.2 and then to 4.86, which is the value left in effect for the flight.
        gameObject.GetComponent<ConstantForce>().force = new Vector3(0, 5.2f, 0);
        gameObject.GetComponent<ConstantForce>().enabled = true;
        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        gameObject.GetComponent<Rigidbody>().AddRelativeForce(MoveTowards * forceRandom,ForceMode.Impulse);
        gameObject.GetComponent<ConstantForce>().force = new Vector3(0, 4.86f, 0);
    }

    void FixedUpdate()
    {
        // A swing counts only while x is strictly between 24.2 and 25. Clearing CheckHit after the
        // strike means one swing hits at most once; a swing outside the window leaves the flag set
        // for later steps.
        if (playerScript.CheckHit)
        {
            if (transform.position.x > 24.2f)
            {
                if (transform.position.x < 25f)
                {
                    Strike();
                    playerScript.CheckHit = false;
                }
            }

        }
    }

    private void Strike()
    {
        isStrike = true;

        ContScript.HitSound();

        GameManager.Instance.TotalBallPlayed++;

        // Clearing the X freeze, turning off the constant force and zeroing velocity leave the hit
        // impulse alone to set the new path.
        GetComponent<Rigidbody>().constraints &= ~RigidbodyConstraints.FreezePositionX;
        GetComponent<ConstantForce>().enabled = false;
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
            // Yaw becomes 90 minus the swipe angle: a straight-up swipe (90) gives yaw 0, and a 60
            // degree swipe gives yaw 30.
            gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, -1 * (GetAngle() - 90f), 0));
            float distance = Vector3.Distance(playerScript.StartPosi, playerScript.EndPosi);

            // Swipe length is capped at 400 and forceFac at 0.85. For example, a 300 unit swipe
            // with DeltaTime 0.5 gives 300 / 2.25 ≈ 133, which the cap lowers to 0.85; only short
            // or slow swipes stay below the cap.
            if (distance > 400f)
            {
                distance = 400f;
            }

            forceFac = distance / (4.5f*playerScript.DeltaTime);
            if (forceFac > 0.85f)
            {
                forceFac = 0.85f;
            }
            // The impulse is the negated horizontal position of StrikePosi, applied as a local
            // vector so the yaw set above steers it, scaled by half of forceFac (at most 0.425).
            gameObject.GetComponent<Rigidbody>().AddRelativeForce(-(new Vector3(StrikePosi.transform.position.x, 0, StrikePosi.transform.position.z)) *(forceFac/2), ForceMode.Impulse);

            // Unlike forceFac, this uses the uncapped swipe length: 25 × 300 / 0.5 = 15000. The
            // chain then caps it at 300 for a swipe angle in (80, 88], 280 in (75, 80], 270 in
            // (50, 75], and 350 otherwise.
            float forceY = 25 * Vector3.Distance(playerScript.StartPosi, playerScript.EndPosi) / playerScript.DeltaTime;

            if (GetAngle() <= 88f && GetAngle() > 80f && forceY > 300)
            {
                forceY = 300;
            }

            else if (GetAngle() <= 80f && GetAngle() > 75f && forceY > 280)
            {
                forceY = 280;
            }

            else if (GetAngle() <= 75f && GetAngle() > 50 && forceY > 270)
            {
                forceY = 270;
            }

            else if (forceY > 350)
            {
                forceY = 350;
            }

            gameObject.GetComponent<Rigidbody>().AddForce(0, forceY, 0);

            // Both branches switch cameras; a vertical force above 60 only adds the zoom.
            if (forceY > 60f)
            {
                OnFollowCam(true);
            }
            else
            {
                OnFollowCam(false);
            }
        



    }

    #region follow_camera

    /// <summary>
    /// Hands the view from the main camera to the follow camera and gives LookAtBall this ball as
    /// its target, passing isZoom through unchanged.
    /// </summary>
    private void OnFollowCam(bool isZoom)
    {

        MainCamera.SetActive(false);

        followBallCam.SetActive(true);


        followBallCam.GetComponent<LookAtBall>().SetTarget(isZoom,this.gameObject);

    }



    #endregion
    private float GetAngle()
    {

        Vector3 swipe = playerScript.EndPosi - playerScript.StartPosi;
        // The result is in (-180, 180], and 90 is a straight-up swipe.
        return Mathf.Atan2(swipe.y, swipe.x) * Mathf.Rad2Deg;
    }

    private void OnCollisionEnter(Collision col)
    {
        // A ball that lands before reaching home does not get the 100; it can still earn distance
        // points through AddScore.
        if (col.gameObject.CompareTag("home") && !isDecided && !isGroundtouch)
        {
            // Set also by a wall or the keeper, isDecided blocks a second home hit and the distance
            // points in AddScore.
            isDecided = true;
            ContScript.HomeRun();
            StopBall();
            Destroy();

            // This still counts because WaitToDestroy reads Score only after its 2.5 s wait.
            Score += 100;
        }

        // Each ground contact overwrites groundBump. AddScore runs 2.5 s after the first contact
        // and measures from the latest one made by then.
        if (col.gameObject.CompareTag("ground"))
        {
            isGroundtouch = true;

            groundBump = this.gameObject.transform.position;

            Destroy();
        }

        // A notHome hit is reported as a foul. The ball is hidden and scheduled for removal here
        // only if it has not landed, because landing already started that removal.
        if (col.gameObject.CompareTag("notHome"))
        {

            isDecided = true;

            Debug.Log("tocuhed foul");

            ContScript.Foul();

            if (!isGroundtouch)
            {
                StopBall();
                Destroy();
            }
        }

        // After a hit, keeper contact counts as a foul. For a missed pitch it is a keeper catch,
        // and BallLeft rises by exactly one when an inning or a batting session is active.
        if (col.gameObject.CompareTag("keeper"))
        {
            isDecided = true;

            if (isStrike)
            {
                Debug.Log("Foul...");
                ContScript.Foul();

               
            }
            else
            {
                ContScript.Keeper();
                if (GameManager.Instance.InningSession)
                {
                    GameManager.Instance.BallLeft += 1;
                }
                if (!GameManager.Instance.InningSession && GameManager.Instance.BattingSession)
                {
                    GameManager.Instance.BallLeft += 1;
                }
            }
            StopBall();
            isKeeper = true;
            Destroy();
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag.Equals("foulWall")) {
            ContScript.Foul();
            isFoul = true;
            isDecided = true;

            StopBall();
            Destroy();
        }
    }

    /// <summary>
    /// Hiding the ball and making it kinematic end its visible play, while the object stays alive
    /// until WaitToDestroy finishes.
    /// </summary>
    private void StopBall()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Renderer>().enabled = false;
    }

    private void Destroy()
    {
        StartCoroutine(WaitToDestroy());
    }
    #region wait_to_destroy
    /// <summary>
    /// After 2.5 s the score is settled and added to MyScore, and during an inning also to
    /// MyInningScore. Controller then rescores and resets, and the ball object is removed.
    /// </summary>
    private IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(2.5f);

        AddScore();

         GameManager.Instance.MyScore += Score;
        if (GameManager.Instance.InningSession) {
            GameManager.Instance.MyInningScore += Score;
        }
        ContScript.Scoring();
        ContScript.ResetPositions();


        Destroy(this.gameObject);
    }

    /// <summary>
    /// Distance points go only to a ball that is undecided, not a foul and not caught, and that
    /// landed at a smaller x than the Player and more than 15 units from it. A landing 42.6 units
    /// away adds 43.
    /// </summary>
    private void AddScore()
    {
        if (!isDecided && !isFoul) {
            if (groundBump.x < GameObject.FindWithTag("Player").transform.position.x && !isKeeper && Vector3.Distance(groundBump,GameObject.FindWithTag("Player").transform.position) > 15) {
                Score += Mathf.RoundToInt(Vector3.Distance(groundBump, GameObject.FindWithTag("Player").transform.position));
            }
                
        }
    }

    #endregion
    #endregion
}
