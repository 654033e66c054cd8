/*
 * Starts a play session when the scene loads and tracks its coarse state. Start resets the time
 * scale, sizes the drag threshold and counts the play day. In endless mode it generates the first
 * stage unless map loading is off, then caches the three state components. Static flags then
 * choose direct play, direct race or the ready screen. Other scripts read and set state, and
 * FindPlayer maps an object to the local player or an AI racer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameController : MonoSingleton<GameController>
{
	public enum State
	{
		READY = 0,
		PLAYING = 1,
		END = 2
	}

	/// <summary>
	/// Changed only through SetGameState or Start; it does not switch curGameState.
	/// </summary>
	State state;
	public void SetGameState(State s)
	{
		state = s;
	}

	GameState curGameState;

	[HideInInspector]
	public GameState gamestateReady;

	[HideInInspector]
	public GameStateInGame gamestateInGame;

	[HideInInspector]
	public GameStateEnd gamestateEnd;

	public bool IsReady()
	{
		return state == State.READY;
	}
	public bool IsPlaying()
	{
		return state == State.PLAYING;
	}
	public bool IsEnd()
	{
		return state == State.END;
	}

	/// <summary>
	/// Statics outlive scene reloads, so values set before a reload still steer the next Start.
	/// </summary>
	public static bool bBeginImmediately = false;
	public static bool bBeginRaceImmediately = false;
	public static bool bInited = false;
	
	public static bool bShowChallenge = false;
	public static float fElapsedTimeAfterLaunch = 0;
	public static float fCoolTimeForAds = 0;

	Sequence seqBanner = null;

	void Start()
	{
		// UI dev mode shows only the ready screen and returns before bInited, the time scale or
		// any stage setup.
		if(StageManager.Instance.devMode == DEVMODE.UI)
		{
			UI.Instance.ready.gameObject.SetActive(true);
			UI.Instance.ready.Show();
			return;
		}
		bInited = true;

		Time.timeScale = 1.0f; 

		SetDragThreshold ();
		if ( ! GameInfo.Instance.dontLoadMap )
			ObjectManager.Instance.HideAll();

		if (GameInfo.PlayCount > 0)
		{
			GameInfo.Instance.IncreaseGameStatPlayDay();
		}

		UpdateGuideArrow();

		dcUtil.Log("GameController::Start");
		
		GameLogic.gameMode = GameMode.ENDLESS;
		if ( ! GameInfo.Instance.dontLoadMap )
		{
			StageManager.Instance.Init();
			StageManager.Instance.Generate(1);

			StageManager.Instance.ChangeOriginSize();
		}

		gamestateReady = GetComponent<GameStateReady>();
		gamestateInGame = GetComponent<GameStateInGame>();
		gamestateEnd = GetComponent<GameStateEnd>();

		// bBeginImmediately is not cleared here, so it stays in force for later Starts until reset
		// elsewhere.
		if (bBeginImmediately)
		{
			curGameState = gamestateInGame;
			GameLogic.Instance.SetOnEndReached();
			gamestateInGame.Begin();
		}
		else if (bBeginRaceImmediately)
		{
			// The race flag is consumed so the next load does not start a race again.
			bBeginRaceImmediately = false;
			UI.Instance.ready.OnRace(false);
		}
		else
		{
			curGameState = gamestateReady;
			curGameState.Begin();
			// Only this branch sets state; the other two leave it at its current value.
			state = State.READY;
		}
	}

	void SetDragThreshold()
	{
		GameObject es = GameObject.Find("EventSystem");
		if (es)
		{
			EventSystem eventSystem = es.GetComponent<EventSystem>();
			if (eventSystem != null)
			{
				float centimetresPerInch = 2.54f;
				float	thresholdCentimetres = 0.4f;
				// Turns 0.4 cm into pixels at the screen's DPI; at 480 dpi the threshold is
				// (int)(0.4 * 480 / 2.54) = 75 pixels.
				eventSystem.pixelDragThreshold = (int)( thresholdCentimetres * Screen.dpi / centimetresPerInch );
			}
		}
	}

	void UpdateGuideArrow()
	{
		int iPrefsGuideArrow = PlayerPrefs.GetInt( "ShowGuideArrow" , 0 );
		// Stops raising the stored count once it reaches 4.
		if ( iPrefsGuideArrow <= 3 )
		{
			PlayerPrefs.SetInt( "ShowGuideArrow" , iPrefsGuideArrow + 1 );
		}
	}

    public Player FindPlayer( GameObject obj )
    {
        // Matches by object identity against each sphere; any other object, such as a child
        // collider, gives null.
        if ( Player.Instance.sphere == obj )
        {
            return Player.Instance;
        }

        foreach (var aiItem in RaceManager.Instance.aiList)
        {
            if (aiItem.sphere == obj)
                return aiItem;
        }

        return null;
    }

}
