/*
 * Drives a computer racer along spline maps. Init caches the follower, SetFirstMap loads the first
 * map and queues its guide objects, and EndReached swaps in the next map whenever the follower
 * reaches an end. On each physics step FixedUpdate takes guides off the queue in order as the
 * racer passes them, and MoveToTarget tweens the ball sideways toward a lane picked by the guide's
 * tag. The grade sets the reaction delay and move time, and the collect rates bias which lane is
 * picked. Death, race progress and the rank label override the Player versions.
 */
using UnityEngine;
using DG.Tweening;
using Dreamteck.Splines;
using TMPro;
using System.Collections.Generic;

public class AI : Player
{
	private Map map;
	/// <summary>
	/// Guide being steered toward; null means none is taken, which makes FixedUpdate pull the next
	/// one.
	/// </summary>
	private GameObject curTarget;
	/// <summary>
	/// Queue of the current map's guides, consumed from the front, so their order in the map's
	/// aiGuides list is the order they are aimed at.
	/// </summary>
	private List<GameObject> targets = new List<GameObject>();
	
	/// <summary>
	/// Chance, checked against a uniform draw in [0,1], of aiming at a ball-group row that matches
	/// the sphere's tag or holds nothing; at 1.0 that choice is always made.
	/// </summary>
	public float collectBallRate = 1.0f;
	/// <summary>
	/// Chance of steering onto an active dash child rather than an inactive one.
	/// </summary>
	public float collectDashRate = 0.9f;
	public float collectMovingBallRate = 1.0f;

	/// <summary>
	/// Reaction tier: 1 gives the shortest random delays and move times in MoveToTarget, 2 longer
	/// ones, and any other value the longest.
	/// </summary>
	public int grade = 1;

	public TextMeshPro textRank;

	/// <summary>
	/// Running lateral move; while approaching a target FixedUpdate starts a new move only when
	/// this is null, and only the moving-ball case resets it.
	/// </summary>
	private Sequence seqMove;
	public void Start ()
	{
	}

	/// <summary>
	/// Must run before SetFirstMap, since it caches the spline follower the other methods use;
	/// speed stays 0 until something else sets it.
	/// </summary>
	public void Init()
	{
		dcUtil.Log("AI::Start");
		spline = GetComponent<SplineFollower>();
		spline.followSpeed = 0;
		IsLive = true;
		IsJumping = false;
		IsInvincible = false;

		UsedContinue = false;
	}

	/// <summary>
	/// Loads map 1, queues its guides and hooks the end event; every later map comes from
	/// EndReached.
	/// </summary>
	public void SetFirstMap() {
		spline.computer = StageManager.Instance.GetNextMap(1);
		map = spline.computer.GetComponent<Map>();
		FillTargets();

		OnEndReached();
	}
	
	public void OnEndReached() {
		spline.onEndReached += EndReached;
	}
	
	/// <summary>
	/// Asks for the map after Level, so a racer at level 1 gets map 2. A null map leaves the racer
	/// at the end of the old one. Otherwise guides are refilled before the follower restarts at
	/// percent 0 and the level rises; once Track reaches the stage list length the racer stops and
	/// its ball drifts to a random x within the road width over 0.5s.
	/// </summary>
	public void EndReached() {
		dcUtil.Log("AI.spline.onEndReached");
		spline.computer = StageManager.Instance.GetNextMap(Level + 1);

		if(spline.computer == null) {
			return;
		}
		
		map = spline.computer.GetComponent<Map>();
		FillTargets();

		spline.Restart(0.0d);
		LevelUp();

		if(Track >= RaceManager.Instance.GetStageListLength())
        {
            BreakMove();

			ball.transform.DOLocalMoveX(Random.Range(-GameLogic.Instance.GetRoadWidth(), GameLogic.Instance.GetRoadWidth()), 0.5f);
        }
	}

	/// <summary>
	/// Replaces the queue with the map's guides and drops the current target, so a guide from the
	/// old map is never chased. A null map leaves the queue as it was.
	/// </summary>
	private void FillTargets()
	{
		if(map == null)
        {
            return;
        }
		targets.Clear();
		curTarget = null;
		for(int i = 0; i < map.aiGuides.Count; i++)
		{
			targets.Add(map.aiGuides[i]);
		}
	}

	/// <summary>
	/// Reads how far along its spline a guide sits, from a SplinePositioner on the object or else
	/// on its parent. Returns -1 for a null object or no positioner; any progress passes -1, so
	/// such a guide is dropped on the next check.
	/// </summary>
	private double GetTargetPercent(GameObject obj)
	{
		if(obj == null)
            return -1;

		SplinePositioner positioner = obj.GetComponent<SplinePositioner>();
		if(positioner == null)
			positioner = obj.transform.parent.GetComponent<SplinePositioner>();

		if(positioner == null)
			return -1;
		
		return positioner.clampedPercent;
	}

	/// <summary>
	/// Pops the front guide; on an empty queue the target becomes null, and FixedUpdate keeps
	/// trying on each step until EndReached refills the queue.
	/// </summary>
	public void NextTarget()
	{
		if(targets.Count == 0)
        {
            curTarget = null;
            return;
        }
		
		GameObject nextTarget = targets[0];
		targets.RemoveAt(0);
		curTarget = nextTarget;
	}

	/// <summary>
	/// Kills any running move without completing it, then picks a delay, duration and target x by
	/// the guide's tag and the grade. Example: grade 2 at a BallGroup waits 0.1 to 0.2s, then moves
	/// over 0.3 to 0.4s. An unrecognised tag keeps all three at 0, so the ball snaps to x 0.
	/// distanceFromTarget matters only for BallLR.
	/// </summary>
	public void MoveToTarget(float distanceFromTarget)
	{
		if(curTarget == null)
        {
            return;
        }

		if(seqMove != null)
			seqMove.Kill(false);

		float targetX = 0;

		float delay = 0;
		float duration = 0;

		bool clearSeq = false;

		switch(curTarget.tag)
		{
			case "BallGroup":
				if(grade == 1)
				{
					delay = Random.Range(0.1f, 0.2f);
					duration = Random.Range(0.2f, 0.3f);
				}
				else if(grade == 2)
				{
					delay = Random.Range(0.1f, 0.2f);
					duration = Random.Range(0.3f, 0.4f);
				}
				else
				{
					delay = Random.Range(0.2f, 0.3f);
					duration = Random.Range(0.4f, 0.5f);
				}
				
				targetX = OnMoveToBallGroup();
				break;
			case "DashGroup":
				if(grade == 1)
				{
					delay = Random.Range(0.2f, 0.3f);
					duration = Random.Range(0.2f, 0.3f);
				}
				else if(grade == 2)
				{
					delay = Random.Range(0.2f, 0.4f);
					duration = Random.Range(0.3f, 0.4f);
				}
				else
				{
					delay = Random.Range(0.3f, 0.5f);
					duration = Random.Range(0.3f, 0.5f);
				}

				targetX = OnMoveToDashGroup();
				break;
			case "JumpBoxGroup":
				if(grade == 1)
				{
					delay = Random.Range(0.2f, 0.3f);
					duration = Random.Range(0.2f, 0.3f);
				}
				else if(grade == 2)
				{
					delay = Random.Range(0.2f, 0.4f);
					duration = Random.Range(0.3f, 0.4f);
				}
				else
				{
					delay = Random.Range(0.3f, 0.5f);
					duration = Random.Range(0.4f, 0.5f);
				}

				// Aims at the x of one random child box.
				int randomChild = Random.Range(0, curTarget.transform.childCount);
				Transform child = curTarget.transform.GetChild(randomChild);
				targetX = child.localPosition.x;
				break;
			case "BallLR":
				if(grade == 1)
				{
					delay = 0;
					duration = 0.1f;
				}
				else if(grade == 2)
				{
					delay = 0.1f;
					duration = Random.Range(0.1f, 0.2f);
				}
				else
				{
					delay = 0.2f;
					duration = Random.Range(0.2f, 0.3f);
				}

				// Only the moving-ball case clears seqMove when the tween ends, so FixedUpdate
				// re-aims on every step while that ball keeps moving; other moves stay set until
				// the guide is passed.
				clearSeq = true;
				targetX = OnMoveToBallLR(distanceFromTarget);
				break;
		}

		seqMove = DOTween.Sequence()
		.AppendInterval(delay)
		.Append(ball.transform.DOLocalMoveX(targetX, duration))
		.AppendCallback( () =>
		{
			if(clearSeq)
				seqMove = null; 
		});
	}

	/// <summary>
	/// Sorts the group's rows: a row with an active child carrying the sphere's tag, or with no
	/// active child, is a target row; a row with an active child of another tag is a ball row. A
	/// row is added once per qualifying child, so rows with more such children are likelier picks,
	/// and a mixed row can sit in both lists. If the chosen list is empty the racer heads for x 0.
	/// </summary>
	private float OnMoveToBallGroup()
	{
		List<Transform> emptyRows = new List<Transform>();
		List<Transform> ballRows = new List<Transform>();

		Transform row;

		for(int i = 0; i < curTarget.transform.childCount; i++) {
			row = curTarget.transform.GetChild(i);

			bool bEmpty = true;

			for(int j = 0; j < row.childCount; j++) {
				Transform child = row.GetChild(j);
				if (child.gameObject.activeSelf == false) {
					continue;
				}

				if (child.CompareTag(sphere.tag)) {
					emptyRows.Add(row);
					bEmpty = false;
				}
				else
				{
					ballRows.Add(row);
					bEmpty = false;
				}
			}

			if(bEmpty)
			{
				emptyRows.Add(row);
			}
		}

		if(Random.Range(0f, 1f) <= collectBallRate)
		{
			if(emptyRows.Count == 0)
			{
				return 0;
			}

			Transform c = emptyRows[Random.Range(0, emptyRows.Count)];
			return c.localPosition.x;
		}
		else
		{
			if(ballRows.Count == 0)
			{
				return 0;
			}

			Transform c = ballRows[Random.Range(0, ballRows.Count)];
			return c.localPosition.x;
		}
	}

	/// <summary>
	/// Active children are the pads to take and inactive ones the alternative; with collectDashRate
	/// 0.9, about nine draws in ten aim at an active pad. An empty list keeps the ball's current x.
	/// </summary>
	private float OnMoveToDashGroup()
	{
		List<Transform> emptyDash = new List<Transform>();
		List<Transform> fullDash = new List<Transform>();

		for(int i = 0; i < curTarget.transform.childCount; i++) {
			Transform child = curTarget.transform.GetChild(i);

			if(child.gameObject.activeSelf == false)
			{
				fullDash.Add(child);
				continue;
			}
			
			emptyDash.Add(child);
		}

		if(Random.Range(0f, 1f) <= collectDashRate)
		{
			if(emptyDash.Count == 0)
			{
				return ball.transform.localPosition.x;
			}

			Transform c = emptyDash[Random.Range(0, emptyDash.Count)];
			return c.localPosition.x;
		}
		else
		{
			if(fullDash.Count == 0)
			{
				return ball.transform.localPosition.x;
			}

			Transform c = fullDash[Random.Range(0, fullDash.Count)];
			return c.localPosition.x;
		}
	}

	/// <summary>
	/// Picks an x against a ball sweeping left and right, within road half-width rWidth. If the
	/// racer already sits in the outer 10% band that the checks below allow for the ball's half and
	/// direction, it stays put. Beyond 30 units from the guide it picks a band by ball half and
	/// direction; nearer, by the ball's position zone. Example: rWidth 4, distance 10, ball at x
	/// 3.2 lies in [3,4], so the racer goes to an x between -4 and -3.6.
	/// </summary>
	private float OnMoveToBallLR(float distance)
	{
		BallLR movingBall = curTarget.GetComponent<BallLR>().ball.GetComponent<BallLR>();
		BallLR.BallDirection ballDirection = movingBall.dir;

		float bx = movingBall.ball.transform.localPosition.x;
		float rWidth = GameLogic.Instance.GetRoadWidth();

		float px = ball.transform.localPosition.x;
		
		if(bx >= 0f && bx <= rWidth)
        {
            if(ballDirection == BallLR.BallDirection.LEFT) {
                if(px <= -rWidth * 0.9f && px >= -rWidth) {
                    return px;
                }
            } else {
                if(px >= rWidth * 0.9f && px <= rWidth) {
                    return px;
                }
            }
        }
        else
        {
            if(ballDirection == BallLR.BallDirection.LEFT)
            {
                if(px >= rWidth * 0.9f && px <= rWidth) {
                    return px;
                }
            }
            else
            {
                if(px <= -rWidth * 0.9f && px >= -rWidth) {
                    return px;
                }
            }
        }

		// FixedUpdate passes 20 when it takes a guide while holding no target, so that case always
		// uses the near zones below.
		if(distance > 30)
        {
            if(bx >= 0f && bx <= rWidth)
            {
                if(ballDirection == BallLR.BallDirection.LEFT) {
                    return Random.Range(-rWidth * 0.9f, -rWidth);
                } else {
                    return Random.Range(rWidth * 0.9f, rWidth);
                }
            }
            else
            {
                if(ballDirection == BallLR.BallDirection.LEFT)
                {
                    return Random.Range(rWidth * 0.9f, rWidth);
                }
                else
                {
                    return Random.Range(-rWidth * 0.9f, -rWidth);
                }
            }
        }

		if(bx >= rWidth * 0.75f && bx <= rWidth)
		{
			return Random.Range(-rWidth * 0.9f, -rWidth);
		}
		else if(bx <= -rWidth * 0.75f && bx >= -rWidth)
		{
			return Random.Range(rWidth * 0.9f, rWidth);
		}
		else if(bx <= -rWidth * 0.25f && bx >= -rWidth * 0.75f)
		{
			if(ballDirection == BallLR.BallDirection.LEFT) {
				return Random.Range(rWidth * 0.9f, rWidth);
			} else {
				return -Random.Range(rWidth * 0.9f, rWidth);
			}
		}
		else if(bx >= rWidth * 0.25f && bx <= rWidth * 0.75f)
		{
			return Random.Range(-rWidth * 0.9f, -rWidth);
		}
		
		// Reached for a ball outside the zones above, such as the middle band or past a road edge:
		// go to the edge opposite the ball's heading.
		if(ballDirection == BallLR.BallDirection.LEFT) {
			return Random.Range(rWidth * 0.9f, rWidth);
		} else {
			return Random.Range(-rWidth * 0.9f, -rWidth);
		}
	}
	
	/// <summary>
	/// Steers only while playing, with the ball active and the racer alive; the dash cool time
	/// grows only after these checks pass.
	/// </summary>
	void FixedUpdate()
	{
		if(GameController.Instance.IsPlaying() == false)
        {
            return;
        }

		if (!ball.activeSelf)
        {
            return;
        }

		if(IsLive == false)
			return;

		if(IsInvincible)
			invincibleDuration -= Time.deltaTime;
		
		if(useRollBall) {
			sphere.transform.Rotate (Vector3.left, -rollSpeed);
		}

		// With no target, takes the next guide and moves at once.
		if (curTarget == null)
		{
			NextTarget();
			MoveToTarget(20);
		}
		else
		{
			double targetPercent = GetTargetPercent(curTarget);
			// Passing the guide's percent switches to the next guide and aims using the spline
			// length to it; before that, a new move starts only once the previous one has cleared
			// itself.
			if(spline.result.percent >= targetPercent)
			{
				NextTarget();
				targetPercent = GetTargetPercent(curTarget);

				float distanceFromTarget = spline.computer.CalculateLength(spline.result.percent, targetPercent);

				MoveToTarget(distanceFromTarget);
			}
			else
			{
				float distanceFromTarget = spline.computer.CalculateLength(spline.result.percent, targetPercent);
				if(seqMove == null)
					MoveToTarget(distanceFromTarget);
			}
		}

		DashCoolTime += Time.deltaTime;
	}

	/// <summary>
	/// Stops the follower and marks the racer dead so FixedUpdate stops steering, then swells the
	/// ball to scale 2.5 over 0.1s before hiding it.
	/// </summary>
	public override void Dead(bool bShowPlayerSplash)
	{
		dcUtil.Log("AI.Dead");
		spline.followSpeed = 0;
		IsLive = false;

		tail.SetActive(false);
		ShowPlayerSplash();
		DOTween.Sequence().Append(ball.transform.DOScale(2.5f, 0.1f)).AppendCallback(() =>
        {
            ball.gameObject.SetActive(false);
        });
	}

	/// <summary>
	/// Whole tracks plus the fraction of the current one, so Track 2 at percent 0.4 gives 2.4; the
	/// race ranking sorts on this.
	/// </summary>
	public override float GetCurrentRaceProgress()
	{
		return Track + (float)spline.result.percent;
	}

    /// <summary>
    /// Formats the rank with the race table's ordinal suffix, so 3 shows as 3rd.
    /// </summary>
    public override void SetRank(int rank)
    {
        Rank = rank;
        textRank.text = RaceManager.Instance.curInfo.MakeRankString(rank);
    }
}
