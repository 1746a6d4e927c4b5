/*
 * Keeps shared match state, like scores, balls, innings, session flags and level, in one object
 * created on first read of Instance and reused afterwards.
 */
using UnityEngine;


public class GameManager {

	private static GameManager instance = null;


	public string GameStatus;
	public int SessionStatus;
	public bool BowlingSession ;
	public bool BattingSession;
	public bool InningSession;
	public int BallLeft ;
	public int TotalInningLeft;
	public int MyScore ;
	public int OtherScore ;
	public int TotalBallPlayed ;
	public bool isTouch;
	public int MyInningScore ;
	public int OtherInningScore ;

	public bool CheckScore;
	public int BallAiStrike;
	public int CurrentLevel = 1;

	/// <summary>
	/// Private, so Instance is the only source of an object.
	/// </summary>
	private GameManager() {}

	public static GameManager Instance 
	{
		get
		{
			if (instance == null) 
			{
				instance = new GameManager();
			}
			return instance;
		}
	}
		
}
