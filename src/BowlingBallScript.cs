/*
 * Runs one ball pitched to the computer batter. On start it launches toward PointM2, prepares a
 * shot chosen by GameManager.BallAiStrike and gives AiPlayer a swing delay. Each physics step it
 * watches for the catch line at x 27 and for AiPlayer's CheckHit inside an x window; Strike then
 * applies the shot values prepared at start. Collisions and the foul trigger set shared flags, and
 * a delayed coroutine adds the result to the other side's totals before Controller resets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BowlingBallScript : MonoBehaviour {

    public bool isMove;
    public GameObject movePoint;
    public Vector3 MoveTowards;

    public AiPlayer playerScript;
    public Controller ContScript;

    public GameObject MainCamera;
    public GameObject followBallCam;
    public GameObject CamPosi;

    private float forceFac;
    private float AngleRotate;

    public Vector3 elevation;
    private bool isStrike;
    private bool isCatch;
    private float distance;
    private float forceY;


    public GameObject StrikePosi;


    private bool isDecided = false;
    private bool isGroundtouch = false;
    private bool isFoul = false;
    private bool isKeeper = false;

    private Vector3 groundBump;

    private int Score = 0;

    // Use this for initialization
    void Start () {
        // These lookups come first because MoveBall reads movePoint and CheckShotPlay calls
        // playerScript right after them.
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<AiPlayer>();
        ContScript = GameObject.FindGameObjectWithTag("GameController").GetComponent<Controller>();
        movePoint = GameObject.FindGameObjectWithTag("PointM2");

        MainCamera = ContScript.BowlingCam;


        StrikePosi = GameObject.FindWithTag("strikeposi");
        followBallCam = ContScript.FollowCamBowling;

        MoveBall();
        CheckShotPlay();
    }

    private void CheckShotPlay()
    {
        // BallAiStrike values 0 to 3 pick a shot from strongest to weakest. Any other value sets
        // no shot values, so distance, forceFac, forceY and AngleRotate stay at zero. It also adds
        // a ball during an inning or bowling session and doubles the swing delay from 0.8 to 1.6
        // s.
        float delayTime = 0.8f;
        if(GameManager.Instance.BallAiStrike == 0)
        {
            FullHit();
        }
        else if (GameManager.Instance.BallAiStrike == 1)
        {
            MiddleHit2();
        }
        else if (GameManager.Instance.BallAiStrike == 2)
        {
            MiddleHit();
        }
        else if (GameManager.Instance.BallAiStrike == 3)
        {
            LowestHit();
        }
        else
        {
            if (GameManager.Instance.InningSession || GameManager.Instance.BowlingSession)
            {
                GameManager.Instance.BallLeft++;
            }

            delayTime = 1.6f;
        }

        Debug.Log("helooo " + GameManager.Instance.BallAiStrike);
        // Only the delay is passed on; the shot values stay in this component for Strike.
        playerScript.HitBallTime(delayTime);
    }

    public void Ball()
    {
        isMove = true;
    }

    // Update is called once per frame
    void Update()
    {
    }

    #region pitch_methods

    private void MoveBall()
    {
        MoveTowards = movePoint.transform.position - gameObject.transform.position;

        gameObject.GetComponent<Rigidbody>().isKinematic = false;
        // The launch impulse is the vector to movePoint scaled by a fixed 0.2, with no random
        // speed, and the upward constant force is 1.86.
        gameObject.GetComponent<Rigidbody>().AddRelativeForce(MoveTowards * 0.2f, ForceMode.Impulse);

        gameObject.GetComponent<ConstantForce>().force = new Vector3(0, 1.86f, 0);
    }

    void FixedUpdate()
    {
        // Past x 27 the ball is treated as caught once: isCatch stops KeeperCatch from repeating,
        // and only the mesh is hidden, so the body keeps moving.
        if (!isCatch)
        {
            if (transform.position.x > 27f)
            {
                isCatch = true;

                ContScript.KeeperCatch();
                gameObject.GetComponent<MeshRenderer>().enabled = false;
            }
        }


        // The hit window here is x strictly between 23 and 24.5, ahead of the catch line at 27.
        if (playerScript.CheckHit)
        {
            if (transform.position.x > 23f)
            {
                if (transform.position.x < 24.5f)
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
        // Gravity is switched on for the flight after the hit, together with clearing the X freeze
        // and turning off the constant force.
        GetComponent<Rigidbody>().constraints &= ~RigidbodyConstraints.FreezePositionX;
        gameObject.GetComponent<Rigidbody>().useGravity = true;
        GetComponent<ConstantForce>().enabled = false;
            gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
            // Yaw comes from the AngleRotate drawn at start: 120 gives a yaw of -30, and 60 gives
            // 30.
            gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, -1 * (AngleRotate - 90f), 0));
            gameObject.GetComponent<Rigidbody>().AddRelativeForce(-(new Vector3(StrikePosi.transform.position.x, 0, StrikePosi.transform.position.z)) *(forceFac/2), ForceMode.Impulse);

            // forceY is used as drawn, so FullHit (320 to 349) and MiddleHit2 (200 to 269) always
            // zoom, while LowestHit (50 to 99) never does.
            gameObject.GetComponent<Rigidbody>().AddForce(0, forceY, 0);

            if (forceY > 100f)
            {
                OnFollowCam(true);
            }
            else
            {
                OnFollowCam(false);
            }
        


    }

    #region follow_camera

    private void OnFollowCam(bool isZoom)
    {

        MainCamera.SetActive(false);

        followBallCam.SetActive(true);


        followBallCam.GetComponent<LookAtBall>().SetTarget(isZoom, this.gameObject);

    }



    #endregion

    /// <summary>
    /// Integer Random.Range calls exclude their upper bound and float ones include it. LowestHit
    /// therefore gives forceY 50 to 99 and AngleRotate 40 to 269, and forceFac anywhere from 0.1 to
    /// 0.4.
    /// </summary>
    public void LowestHit()
    {
        distance = Random.Range(20,100);
        forceFac = Random.Range(0.1f, 0.4f);
        forceY = Random.Range(50, 100);
        AngleRotate = Random.Range(40, 270);
    }

    public void MiddleHit()
    {
        distance = Random.Range(150, 300);
        forceFac = Random.Range(0.4f, 0.6f);
        forceY = Random.Range(100, 250);

        AngleRotate = Random.Range(50, 150);
    }
    public void MiddleHit2()
    {
        distance = Random.Range(300, 350);
        forceFac = Random.Range(0.5f, 0.7f);
        forceY = Random.Range(200, 270);

        AngleRotate = Random.Range(50, 150);
    }

    /// <summary>
    /// FullHit fixes forceFac at 0.85, the same cap the batting ball uses, and draws forceY from
    /// 320 to 349.
    /// </summary>
    public void FullHit()
    {
        distance = 400f;
        forceFac = 0.85f;
        forceY = Random.Range(320, 350);
        AngleRotate = Random.Range(80, 130);
        Debug.Log("Full  ");
    }

    private void OnCollisionEnter(Collision col)
    {
        // The home hit counts only before any decision and before landing. It stops the ball, and
        // the 100 is added before WaitToDestroy reads Score.
        if (col.gameObject.CompareTag("home") && !isDecided && !isGroundtouch)
        {
            isDecided = true;
            StopBall();
            Destroy();

            Score += 100;
        }

        if (col.gameObject.CompareTag("ground"))
        {
            isGroundtouch = true;

            groundBump = this.gameObject.transform.position;

            Destroy();
        }

        // A notHome hit decides the ball with no Controller call. Removal is started here only if
        // no ground contact has already started it.
        if (col.gameObject.CompareTag("notHome"))
        {

            isDecided = true;

            Debug.Log("tocuhed foul");

            if (!isGroundtouch)
            {
                StopBall();
                Destroy();
            }
        }

        // Any keeper contact reports MissBall, whether or not the ball was struck; isStrike only
        // changes the log line.
        if (col.gameObject.CompareTag("keeper"))
        {
            isDecided = true;

            if (isStrike)
            {
                Debug.Log("Foul...");
            }
            ContScript.MissBall();
            StopBall();
            isKeeper = true;
            Destroy();
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        // The foul wall ends the ball with no Controller call. isFoul and isDecided keep AddScore
        // from awarding distance.
        if (col.gameObject.tag.Equals("foulWall")) {
            isFoul = true;
            isDecided = true;

            StopBall();
            Destroy();
        }
    }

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
    /// After 2.5 s the result goes to OtherScore, and during an inning also to OtherInningScore.
    /// Controller then rescores and resets, and the ball object is destroyed.
    /// </summary>
    private IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(2.5f);

        

        AddScore();

        GameManager.Instance.OtherScore += Score;
        if (GameManager.Instance.InningSession)
        {
            GameManager.Instance.OtherInningScore += Score;
        }

        ContScript.Scoring();
        ContScript.ResetPositions();

        Destroy(this.gameObject);
    }

    /// <summary>
    /// Distance points need an undecided, non-foul, uncaught ball that landed at a smaller x than
    /// the Player and more than 15 units away. The distance is rounded, so 16.4 adds 16 and exactly
    /// 15 adds nothing.
    /// </summary>
    private void AddScore()
    {
        if (!isDecided && !isFoul)
        {

            if (groundBump.x < GameObject.FindWithTag("Player").transform.position.x && !isKeeper && Vector3.Distance(groundBump, GameObject.FindWithTag("Player").transform.position) > 15)
            {
                Score += Mathf.RoundToInt(Vector3.Distance(groundBump, GameObject.FindWithTag("Player").transform.position));
            }

        }
    }
    #endregion
    #endregion
}
