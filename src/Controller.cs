using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the session from the GameController: pitches each ball to the side at bat, switches the
/// cameras, and shows the board, the messages and the bat's sound. The computer bats when
/// GameManager.BowlingSession holds, else the player.
/// </summary>
public class Controller : MonoBehaviour
{
    public GameObject MainCamera;
    public GameObject FollowCam;
    public GameObject BowlingCam;
    public GameObject FollowCamBowling;

    public GameObject BallPrefab;
    public GameObject BowlingBallPrefab;

    public Text ScoreText;
    public Text MessageText;
    public AudioSource BatSound;

    // Use this for initialization
    void Start()
    {
        Scoring();
        ResetPositions();
    }

    public void HitSound()
    {
        BatSound.Play();
    }

    public void HomeRun()
    {
        MessageText.text = "Home run!";
    }

    public void Foul()
    {
        MessageText.text = "Foul!";
    }

    public void Keeper()
    {
        MessageText.text = "The keeper took the ball you let go.";
    }

    public void KeeperCatch()
    {
        MessageText.text = "The keeper caught it.";
    }

    public void MissBall()
    {
        MessageText.text = "The batter missed.";
    }

    public void Scoring()
    {
        GameManager game = GameManager.Instance;
        int myScore = game.InningSession ? game.MyInningScore : game.MyScore;
        int otherScore = game.InningSession ? game.OtherInningScore : game.OtherScore;
        ScoreText.text = "You " + myScore + "  Computer " + otherScore + "  Balls left " + game.BallLeft;
    }

    public void ResetPositions()
    {
        bool bowling = GameManager.Instance.BowlingSession;
        FollowCam.SetActive(false);
        FollowCamBowling.SetActive(false);
        MainCamera.SetActive(!bowling);
        BowlingCam.SetActive(bowling);

        if (GameManager.Instance.BallLeft <= 0)
        {
            MessageText.text = "Game over";
            return;
        }

        GameManager.Instance.BallLeft--;
        if (bowling)
        {
            GameManager.Instance.BallAiStrike = Random.Range(0, 5);
            Instantiate(BowlingBallPrefab).SetActive(true);
        }
        else
        {
            // A swipe that met no ball does not carry into this pitch.
            GameObject.FindWithTag("Player").GetComponent<PlayerStrike>().CheckHit = false;
            Instantiate(BallPrefab).SetActive(true);
        }
    }
}
