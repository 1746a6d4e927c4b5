// The engine's part, which Unity plays in the game: it sets the session as the game's menu would,
// builds the one scene in code, and runs the engine's loop, feeding the player's swipes to Input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Session must fill GameManager before the first Engine.Step in Play, because that step runs
    /// Controller.Start, which reads it to draw the board and pitch the first ball; refused
    /// arguments exit with 2 before any scene is built.
    /// </summary>
    public static int Main(string[] args)
    {
        if (!Session(args))
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- batting|bowling [balls] [inning]");
            return 2;
        }
        BuildScene();
        Play(Console.In);
        return 0;
    }

    /// <summary>Sets the session in GameManager as the game's menu would; false for unknown arguments.</summary>
    public static bool Session(string[] args)
    {
        // "inning" counts only as the last of two or more arguments: "batting 5 inning" gives
        // inning true, count 2 and 5 balls, while "inning" alone fails the check on args[0].
        bool inning = args.Length > 1 && args[args.Length - 1] == "inning";
        int count = inning ? args.Length - 1 : args.Length;
        int balls = 3;
        // With one argument the balls stay at 3. A number that parses is taken as given, zero or
        // negative too, and then ResetPositions shows "Game over" instead of pitching.
        if (count < 1 || count > 2 || (args[0] != "batting" && args[0] != "bowling") || (count == 2 && !int.TryParse(args[1], out balls)))
            return false;

        GameManager game = GameManager.Instance;
        game.BattingSession = args[0] == "batting";
        game.BowlingSession = !game.BattingSession;
        game.InningSession = inning;
        game.BallLeft = balls;
        // Totals are zeroed so a second session in the same process, as in the tests, starts from
        // nothing.
        game.MyScore = game.OtherScore = game.MyInningScore = game.OtherInningScore = game.TotalBallPlayed = 0;
        return true;
    }

    public static void BuildScene()
    {
        // Each new GameObject adds itself to Engine.Objects, so the previous scene must be cleared
        // before any object is made.
        Engine.Clear();
        // One object carries both batters; Controller reaches PlayerStrike by the "Player" tag.
        GameObject player = Place(new GameObject("Player") { tag = "Player" }, 24.6f, 0, 0);
        player.AddComponent<PlayerStrike>();
        player.AddComponent<AiPlayer>();
        Place(new GameObject("PointM") { tag = "PointM" }, 37, 1, 0);
        Place(new GameObject("PointM2") { tag = "PointM2" }, 72.5f, -2.8f, 0);
        Place(new GameObject("strikeposi") { tag = "strikeposi" }, 24.6f, 1, 0);
        // Box gives each box its tag as both name and tag, so a collision handler can tell the
        // boxes apart by tag.
        Box("keeper", 28.5f, 1.5f, 0, 2, 3, 4);
        Box("ground", 0, -1, 0, 400, 2, 400);
        Box("home", -41.4f, 10, 0, 20, 20, 80);
        Box("notHome", 34, 15, 0, 2, 30, 40);
        // The two foul walls are triggers: the engine lets the ball pass through them with
        // OnTriggerEnter, where a solid box would stop it.
        Box("foulWall", -20, 25, 43, 120, 50, 2).isTrigger = true;
        Box("foulWall", -20, 25, -43, 120, 50, 2).isTrigger = true;

        // The fields are filled right after AddComponent and before Controller.Start, which runs
        // on the first Engine.Step and uses them.
        Controller controller = new GameObject("GameController") { tag = "GameController" }.AddComponent<Controller>();
        controller.MainCamera = Place(new GameObject("MainCamera"), 40, 3, 0);
        controller.BowlingCam = Place(new GameObject("BowlingCam"), -5, 3, 0);
        controller.FollowCam = FollowCamera("FollowCam");
        controller.FollowCamBowling = FollowCamera("FollowCamBowling");
        // Both prefabs stay inactive, so PitchedBall never returns them; ResetPositions pitches an
        // activated clone.
        controller.BallPrefab = Ball("Ball", true).AddComponent<BallMove>().gameObject;
        controller.BowlingBallPrefab = Ball("BowlingBall", false).AddComponent<BowlingBallScript>().gameObject;
        controller.ScoreText = new GameObject("Score").AddComponent<Text>();
        controller.MessageText = new GameObject("Message").AddComponent<Text>();
        controller.BatSound = controller.gameObject.AddComponent<AudioSource>();
        // A blank placeholder for the bat's sound.
        controller.BatSound.clip = new AudioClip { name = "bat" };
    }

    private static GameObject Place(GameObject o, float x, float y, float z)
    {
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    private static BoxCollider Box(string tag, float x, float y, float z, float width, float height, float depth)
    {
        BoxCollider box = Place(new GameObject(tag) { tag = tag }, x, y, z).AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, depth);
        return box;
    }

    private static GameObject FollowCamera(string name)
    {
        GameObject cam = new GameObject(name);
        LookAtBall look = cam.AddComponent<LookAtBall>();
        look.ZoomOffset = new Vector3(8, 4, 8);
        look.WideOffset = new Vector3(25, 15, 25);
        cam.SetActive(false);
        return cam;
    }

    /// <summary>
    /// A kinematic body is skipped by the engine's physics, so the ball stays still until a script
    /// clears isKinematic.
    /// </summary>
    private static GameObject Ball(string name, bool useGravity)
    {
        GameObject ball = Place(new GameObject(name), 0, 1, 0);
        Rigidbody body = ball.AddComponent<Rigidbody>();
        body.mass = 0.5f;
        body.isKinematic = true;
        body.useGravity = useGravity;
        ball.AddComponent<ConstantForce>();
        ball.AddComponent<MeshRenderer>();
        ball.SetActive(false);
        return ball;
    }

    /// <summary>The ball in play, if any.</summary>
    public static GameObject PitchedBall() => Engine.Objects.Find(o => o.activeSelf
        && (o.GetComponent<BallMove>() != null || o.GetComponent<BowlingBallScript>() != null));

    /// <summary>
    /// Runs the loop until the session is over or the input ends. When the player bats, each pitch
    /// reads one swipe, pressed on the pitch's first step and released its seconds later.
    /// </summary>
    public static void Play(TextReader input)
    {
        Controller controller = GameObject.FindWithTag("GameController").GetComponent<Controller>();
        GameObject ball = null, pitched = null, camera = null;
        float[] swipe = null;
        int step = 0;
        do
        {
            // On the first pass both are null, so no swipe is read; that step pitches the first
            // ball, and the next pass sees a new ball and reads its swipe.
            if (pitched != ball)
            {
                ball = pitched;
                step = 0;
                // At the end of the input Play returns, even in mid-session; a bowling session
                // reads nothing.
                if (GameManager.Instance.BattingSession && !ReadSwipe(input, out swipe))
                    return;
            }
            // Engine.Step clears Pressed and Released, so the press is seen for one step only.
            if (swipe != null && step == 0)
            {
                Input.mousePosition = new Vector3(swipe[0], swipe[1], 0);
                Input.Pressed = true;
            }
            // The release comes the swipe's seconds after the press, and never in the press's own
            // step: 0.2 s gives step 10, so Time.time differs by 10 × 0.02 = 0.2, and 0.001 s
            // still gives step 1.
            if (swipe != null && step == Math.Max(1, (int)Math.Round(swipe[4] / Engine.StepSeconds)))
            {
                Input.mousePosition = new Vector3(swipe[2], swipe[3], 0);
                Input.Released = true;
            }
            Engine.Step();
            step++;

            // The first active camera in this order is shown; a line is printed only when it
            // changes.
            GameObject seen = new[] { controller.MainCamera, controller.FollowCam, controller.BowlingCam, controller.FollowCamBowling }.FirstOrDefault(c => c.activeSelf);
            if (seen != camera)
                Console.WriteLine("[camera] " + seen?.name);
            camera = seen;
            // The loop ends once no ball is active, as when ResetPositions pitches none after
            // "Game over".
            pitched = PitchedBall();
        } while (pitched != null);
    }

    private static bool ReadSwipe(TextReader input, out float[] swipe)
    {
        Console.WriteLine("Pitch! Swipe as x1 y1 x2 y2 seconds, or press Enter to let it go by:");
        while (true)
        {
            string line = input.ReadLine();
            swipe = null;
            // A blank line returns true with swipe null, so the ball goes by unswung; the end of
            // the input returns false.
            if (line == null || line.Trim() == "")
                return line != null;
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float[] numbers = new float[words.Length];
            swipe = numbers;
            // The invariant culture lets "0.2" parse whatever the machine's locale; an invalid
            // line loops, and swipe is reset to null at the top.
            if (words.Length == 5 && words.Select((w, i) => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])).All(ok => ok))
                return true;
            Console.WriteLine("A swipe is five numbers, x1 y1 x2 y2 seconds; an empty line lets the ball go by.");
        }
    }
}
