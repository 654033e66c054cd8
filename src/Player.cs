using UnityEngine;
using DG.Tweening;
using Dreamteck.Splines;

/// <summary>
/// The runner the player steers: it follows the road spline, is dragged sideways by the pointer,
/// scores on balls of its own colour and dies on any other. AI derives from it.
/// </summary>
public class Player : MonoBehaviour
{
	public enum ScoreType
	{
		ALL,
		BALL,
		REDBALL,
		JUMP,
		RANK,
		GOALLINE,
		WORD
	}

	/// <summary>The human player only; an AI never sets it.</summary>
	public static Player Instance;

	/// <summary>Table speeds (65 to 130) times this give the spline speed in units per second.</summary>
	const float SpeedScale = 0.2f;

	public SplineFollower spline;

	/// <summary>
	/// The visible ball, moved sideways on its local x; sphere is its collider child named
	/// "PlayerSphere", tagged with the current colour.
	/// </summary>
	public GameObject ball;
	public GameObject sphere;
	public GameObject tail;
	public GameObject fxWind;

	public FxGainStar fxGainPoint;
	public GameObject fxSpark;

	/// <summary>Pointer pixels to road units for steering.</summary>
	public float sensitivity = 0.01f;

	public bool useRollBall = true;
	public float rollSpeed = 10.0f;

	/// <summary>
	/// Endless speed: starts at normalSpeed and rises by speedPerTrack on each new road, up to
	/// maxSpeed.
	/// </summary>
	public int normalSpeed = 70;
	public int speedPerTrack = 2;
	public int maxSpeed = 110;

	public float invincibleDuration;

	public bool IsLive { get; set; } = true;
	public bool IsJumping { get; set; }
	public bool IsInvincible { get; set; }
	public bool UsedContinue { get; set; }

	/// <summary>
	/// Level is the index of the next map in the stage list and Track the road number; Track 0 is
	/// the start road before the first section, and LevelUp raises both on each new map.
	/// </summary>
	public int Level { get; private set; } = 1;
	public int Track { get; private set; } = 0;
	public int Rank { get; set; } = 1;
	public ScoreType scoreType { get; set; } = ScoreType.BALL;

	public int BallScore { get; set; } = 1;
	public int AvoidScore { get; set; } = 5;
	public int ComboCount { get; private set; }
	public bool bGainedBall { get; private set; }
	public float DashCoolTime { get; set; } = 1.0f;

	private int curSpeed;
	private bool bPausedMoving;
	private bool bStarted;
	private bool bDragging;
	private float lastPointerX;
	private bool bShowReviveTimer;
	private float gainedBallTime;
	private float ballY;
	private Vector3 cameraPos;
	private SkinInfo skinInfo;

	private Sequence seqSpeedUp;
	private Sequence seqBreak;
	private Sequence seqJump;
	private Sequence seqCamera;

	void Awake()
	{
		if (!(this is AI))
		{
			Instance = this;
		}

		// Still until the game state sets a speed.
		spline = GetComponent<SplineFollower>();
		spline.followSpeed = 0;
		curSpeed = normalSpeed;
	}

	/// <summary>
	/// AI declares its own Start, so this runs for the human only: it sits on the start road with
	/// the chosen tail and skin colour.
	/// </summary>
	void Start()
	{
		cameraPos = Camera.main.transform.localPosition;

		spline.computer = StageManager.Instance.origin;
		spline.Restart(0);

		InitTail();
		ApplyColor();
	}

	void Update()
	{
		if (this != Instance)
			return;

		if (GameController.Instance.IsPlaying() == false || IsLive == false)
		{
			bDragging = false;
			return;
		}

		// The first playing frame shows the first road's minimap; later roads set theirs when reached.
		if (!bStarted)
		{
			bStarted = true;
			if (GameLogic.gameMode == GameMode.ENDLESS)
				StageManager.Instance.InitMinimap();
		}

		Steer();

		if (IsInvincible)
		{
			invincibleDuration -= Time.deltaTime;
			if (bShowReviveTimer)
				UI.Instance.ingame.ShowReviveTimer(Mathf.CeilToInt(invincibleDuration));

			if (invincibleDuration <= 0)
			{
				IsInvincible = false;
				if (bShowReviveTimer)
				{
					bShowReviveTimer = false;
					UI.Instance.ingame.HideReviveTimer();
				}
			}
		}

		if (useRollBall)
		{
			sphere.transform.Rotate(Vector3.left, -rollSpeed);
		}

		DashCoolTime += Time.deltaTime;

		// A gained ball blocks the avoid bonus only for the group being passed.
		if (bGainedBall)
		{
			gainedBallTime -= Time.deltaTime;
			if (gainedBallTime <= 0)
				bGainedBall = false;
		}

		GameLogic.Instance.CheckSuccess();

		// Race mode's point label is the rank.
		int point = GameLogic.gameMode == GameMode.RACE ? Rank : (int)GameInfo.Instance.Score;
		UI.Instance.ingame.UpdatePoint(point);
		UI.Instance.ingame.minimap.UpdateMiniMap();

		if (GameLogic.gameMode == GameMode.STAGEMODE)
			StageModeManager.Instance.UpdateProgress();
	}

	/// <summary>
	/// The horizontal pointer drag since the last frame moves the ball across the road, kept within
	/// ±GetRoadWidth like the AI's lanes.
	/// </summary>
	void Steer()
	{
		if (!Input.GetMouseButton(0))
		{
			bDragging = false;
			return;
		}

		float x = Input.mousePosition.x;
		if (Input.GetMouseButtonDown(0) || !bDragging)
		{
			bDragging = true;
			lastPointerX = x;
			return;
		}

		float width = GameLogic.Instance.GetRoadWidth();
		Vector3 pos = ball.transform.localPosition;
		pos.x = Mathf.Clamp(pos.x + (x - lastPointerX) * sensitivity, -width, width);
		ball.transform.localPosition = pos;
		lastPointerX = x;
	}

	/// <summary>Half-width of the road the player is on.</summary>
	public static float GetRoadWidth()
	{
		return Instance.spline.computer.GetComponent<Map>().GetRoadWidth();
	}

	public virtual void Dead(bool bShowPlayerSplash)
	{
		dcUtil.Log("Player.Dead");
		ClearSpeedUpSeq();
		if (seqBreak != null)
			seqBreak.Kill(false);
		spline.followSpeed = 0;
		IsLive = false;

		tail.SetActive(false);
		if (bShowPlayerSplash)
		{
			ShowPlayerSplash();
			ball.SetActive(false);
		}

		dcUtil.Vibrate(VibrateLevel.Heavy);

		// The only way into the end screen.
		GameController.Instance.gamestateInGame.End();
	}

	/// <summary>Called before the in-game state begins again, which restores speed and tail.</summary>
	public void Revive()
	{
		IsLive = true;
		UsedContinue = true;
		bDragging = false;

		ball.SetActive(true);
		ball.transform.DOLocalMoveX(0f, 0.3f);

		BecomeInvincible(true, 3.0f);
	}

	/// <summary>
	/// The runner starts on the origin, one road before the rivals' first map, so its progress is
	/// counted from that map as theirs is.
	/// </summary>
	public virtual float GetCurrentRaceProgress()
	{
		return Track - 1 + (float)spline.result.percent;
	}

	public virtual void SetRank(int rank)
	{
		Rank = rank;

		if (VoodooSauce.GetPlayerCohort() == "CHANGE_UI_SKIN")
		{
			UI.Instance.ingame.UpdateRankNew();
		}
		else
		{
			UI.Instance.ingame.raceTh.text = RaceManager.Instance.curInfo.GetThString(rank);
		}
	}

	/// <summary>Called on each new map; in endless each road after the first is a little faster.</summary>
	public void LevelUp()
	{
		Level++;
		Track++;

		if (this == Instance && GameLogic.gameMode == GameMode.ENDLESS && Track > 1)
		{
			curSpeed = Mathf.Min(curSpeed + speedPerTrack, maxSpeed);
			if (IsLive && seqSpeedUp == null)
				spline.followSpeed = curSpeed * SpeedScale;
		}
	}

	/// <summary>A dead runner (a race rival when the player revives) stays stopped.</summary>
	public void SetSpeed(int speed)
	{
		curSpeed = speed;
		if (IsLive)
			spline.followSpeed = speed * SpeedScale;
	}

	public void SetNormalSpeed()
	{
		SetSpeed(normalSpeed);
	}

	/// <summary>A continued run goes on at the speed it had reached.</summary>
	public void SetCurrentSpeed()
	{
		SetSpeed(curSpeed);
	}

	/// <summary>Dash pad: 1.5 times the speed for about three seconds, then back.</summary>
	public void SpeedUp()
	{
		ClearSpeedUpSeq();

		float normal = curSpeed * SpeedScale;
		seqSpeedUp = DOTween.Sequence()
		.Append(TweenSpeed(normal * 1.5f, 0.2f))
		.AppendInterval(2.5f)
		.Append(TweenSpeed(normal, 0.3f))
		.AppendCallback(() =>
		{
			seqSpeedUp = null;
			// A road reached during the dash has raised the speed meanwhile.
			if (IsLive)
				spline.followSpeed = curSpeed * SpeedScale;
		});
	}

	public void ClearSpeedUpSeq()
	{
		if (seqSpeedUp != null)
			seqSpeedUp.Kill(false);
		seqSpeedUp = null;
	}

	/// <summary>Slows to a stop over half a second, then calls back.</summary>
	public void BreakMove(System.Action callback = null)
	{
		ClearSpeedUpSeq();
		if (seqBreak != null)
			seqBreak.Kill(false);

		seqBreak = DOTween.Sequence()
		.Append(TweenSpeed(0f, 0.5f))
		.AppendCallback(() =>
		{
			seqBreak = null;
			if (callback != null)
				callback();
		});
	}

	Tween TweenSpeed(float target, float duration)
	{
		// A runner that died meanwhile stays stopped.
		return DOTween.To(() => spline.followSpeed, x => { if (IsLive) spline.followSpeed = x; }, target, duration);
	}

	/// <summary>
	/// A stop already under way is finished first, so a runner that was stopping stays stopped on
	/// ResumeMove.
	/// </summary>
	public void PauseMove()
	{
		ClearSpeedUpSeq();
		if (seqBreak != null)
			seqBreak.Kill(true);

		bPausedMoving = spline.followSpeed > 0;
		spline.followSpeed = 0;
	}

	public void ResumeMove()
	{
		if (bPausedMoving)
			spline.followSpeed = curSpeed * SpeedScale;
		bPausedMoving = false;
	}

	/// <summary>bShowTimer shows the countdown (after a revive); completes call it without.</summary>
	public void BecomeInvincible(bool bShowTimer = false, float duration = 3.0f)
	{
		IsInvincible = true;
		invincibleDuration = duration;
		bShowReviveTimer = bShowTimer;
	}

	/// <summary>A short hop of the ball over a jump box.</summary>
	public void Jump()
	{
		// The rest height is read on the ground, so a hop cut short by another lands there too.
		if (seqJump != null)
			seqJump.Kill(false);
		else
			ballY = ball.transform.localPosition.y;

		IsJumping = true;
		seqJump = DOTween.Sequence()
		.Append(ball.transform.DOLocalMoveY(ballY + 2.0f, 0.25f))
		.Append(ball.transform.DOLocalMoveY(ballY, 0.25f))
		.AppendCallback(() =>
		{
			IsJumping = false;
			seqJump = null;
		});
	}

	/// <summary>
	/// LevelJump has already switched spline.computer with autoFollow off: the runner hops across
	/// the gap to the new road's start and follows it from there, showing the new road.
	/// </summary>
	public void StageJump()
	{
		IsJumping = true;

		Vector3 target = spline.computer.GetPoint(0, SplineComputer.Space.World).position;
		DOTween.Sequence()
		.Append(transform.DOJump(target, 5.0f, 1, 1.0f, false))
		.AppendCallback(() =>
		{
			spline.Restart(0);
			spline.autoFollow = true;
			IsJumping = false;

			UI.Instance.ingame.ShowTrack();
			Map map = spline.computer.GetComponent<Map>();
			if (map)
				map.SetMiniMap();
		});
	}

	/// <summary>color is the tag of a jump box: "Red", "Green", "Yellow" or "Purple".</summary>
	public void ChangeColor(string color)
	{
		sphere.tag = color;
		ApplyColor();

		if (this == Instance)
		{
			UI.Instance.ingame.minimap.SetColor(color);
			StageManager.Instance.ChangeCityColor(color);
		}
	}

	/// <summary>The sphere takes the material of the skin's ball of its colour.</summary>
	void ApplyColor()
	{
		SkinInfo info = skinInfo != null ? skinInfo : SkinManager.Instance.curSkinInfo;

		GameObject prefab = null;
		switch (sphere.tag)
		{
			case "Red": prefab = info.ball1; break;
			case "Green": prefab = info.ball2; break;
			case "Yellow": prefab = info.ball3; break;
			case "Purple": prefab = info.ball4; break;
		}

		if (prefab != null)
			sphere.GetComponent<MeshRenderer>().sharedMaterial = prefab.GetComponent<MeshRenderer>().sharedMaterial;
	}

	/// <summary>An AI's skin, one of SkinManager.aiSkinList.</summary>
	public void InitSkin(int skinId)
	{
		skinInfo = SkinManager.Instance.GetSkinInfo(skinId);
		ApplyColor();
	}

	/// <summary>
	/// Puts the chosen tail (TailManager.curInfo) in place of the current one, keeping its parent
	/// and whether it is shown.
	/// </summary>
	public void InitTail()
	{
		GameObject prefab = TailManager.Instance.curInfo.tail;
		bool active = tail.activeSelf;
		Transform parent = tail.transform.parent;
		Destroy(tail);

		tail = Instantiate(prefab, parent);
		tail.SetActive(active);
	}

	public void IncreaseCombo()
	{
		ComboCount++;
	}

	/// <summary>True when there was a combo to cancel.</summary>
	public bool CancelCombo()
	{
		bool bHadCombo = ComboCount > 0;
		ComboCount = 0;
		return bHadCombo;
	}

	public void GainedBall()
	{
		bGainedBall = true;
		gainedBallTime = 1.0f;
	}

	public void ShowGainPoint(int point, GameObject target, bool isCombo)
	{
		Vector3 pos = target.transform.position;

		FxGainStar fx = Instantiate(fxGainPoint);
		fx.ShowPoint(point, pos, null);

		ShowPooledFx("FxPoint", pos, 1.0f);

		if (isCombo)
			UI.Instance.ingame.ShowPerfect(ComboCount, pos);
	}

	/// <summary>Flies a collected letter to its slot in the word on screen.</summary>
	public void ShowGainWord(string character, int index, System.Action callback)
	{
		FxGainStar fx = Instantiate(fxGainPoint);
		fx.ShowGainWord(character, ball.transform.position, index, callback, true);
	}

	public void ShowBallSplash(GameObject obj)
	{
		ShowPooledFx("FxSplash", obj.transform.position, 1.0f);
	}

	public void ShowPlayerSplash()
	{
		ShowPooledFx("FxSplash", ball.transform.position, 1.0f);
	}

	public void ShowGainBallFx()
	{
		ShowPooledFx("FxBallGlow", ball.transform.position, 0.5f);
	}

	public void ShowSpeedUpFx()
	{
		ShowPooledFx("FxGlowParticle", ball.transform.position, 3.0f);
	}

	/// <summary>
	/// Effects stay where they appear (never parented to the runner) and go back to their pool
	/// after pushDelay seconds.
	/// </summary>
	void ShowPooledFx(string name, Vector3 pos, float pushDelay)
	{
		GameObject fx = ObjectManager.Instance.GetObject(name);
		if (fx == null)
			return;

		fx.transform.position = pos;
		fx.SetActive(true);
		ObjectManager.Instance.PushObject(name, fx, pushDelay);
	}

	public void ShowChallengeCompleteFx()
	{
		GameObject fx = Instantiate(fxSpark);
		fx.transform.position = ball.transform.position;
		Destroy(fx, 2.0f);
	}

	public void StartShowWind()
	{
		fxWind.SetActive(true);
	}

	public void StopShowWind()
	{
		fxWind.SetActive(false);
	}

	/// <summary>The camera rises for the dash and comes back down as it ends.</summary>
	public void FxZoomOutIn(float duration)
	{
		Transform cam = Camera.main.transform;
		KillCameraSeq();

		seqCamera = DOTween.Sequence()
		.Append(cam.DOLocalMoveY(cameraPos.y + 1.0f, 0.3f))
		.AppendInterval(duration - 0.6f)
		.Append(cam.DOLocalMoveY(cameraPos.y, 0.3f));
	}

	/// <summary>
	/// CHANGE_UI_SKIN start: the camera comes down from above to its play position over 1.5 s.
	/// </summary>
	public void ShowCameraAnimation()
	{
		Transform cam = Camera.main.transform;
		KillCameraSeq();

		cam.localPosition = cameraPos + new Vector3(0, 3.0f, 0);
		seqCamera = DOTween.Sequence().Append(cam.DOLocalMoveY(cameraPos.y, 1.5f));
	}

	public void StopCameraAnimation()
	{
		KillCameraSeq();
		Camera.main.transform.localPosition = cameraPos;
	}

	void KillCameraSeq()
	{
		if (seqCamera != null)
			seqCamera.Kill(false);
		seqCamera = null;
	}

	/// <summary>Challenges start from the normal origin with the camera in its play position.</summary>
	public void SetCameraAsNormal()
	{
		StageManager.Instance.SetOriginNormal();
		spline.computer = StageManager.Instance.origin;
		spline.Restart(0);

		StopCameraAnimation();
	}

	/// <summary>The ball pops once as the run starts.</summary>
	public void PlaySkinAnimation()
	{
		float scale = ball.transform.localScale.x;
		DOTween.Sequence()
		.Append(ball.transform.DOScale(scale * 1.3f, 0.15f))
		.Append(ball.transform.DOScale(scale, 0.15f));
	}
}
