/*
 * Runs the word challenge, in which letters are gained until a stage's word is spelled. WordTable
 * holds each entry's settings, mission text and a cleared flag in PlayerPrefs. StartMission builds
 * the map and splits the stage word into neededWord, next to an empty gainedWord of the same
 * length. GainWord fills gainedWord, UpdateIngameUI redraws the word with collected letters
 * greyed, and CheckClear calls OnComplete once every position matches.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class WordTable : ChallengeInfo
{
	static public string[] missionDesc = new string[] {   "",
													"Complete the word", 
													"Score {0} points", 
													"Score {0} points \nin less than {1}s",
													"Change the ball's color\n {0} times",
												};

	public int key;
	public int type;
	public int value;
	public int speed;
	public int time;

	public WordTable(int _key, int _type, int _value, int _speed, int _time)
	{
		key = _key;
		type = _type;
		value = _value;
		speed = _speed;
		time = _time;
	}

	public override string GetDesc()
	{
		// Formats with value, then time, and gives an empty string for a type past the array: type
		// 3, value 150, time 35 reads "Score 150 points" and then "in less than 35s" on a new
		// line.
		if (missionDesc.Length > type)
			return string.Format(missionDesc[type], value, time);
		else
			return string.Empty;
	}

	public override string GetTitle()
	{
		return string.Format("Word {0}", key);
	}

	public override string GetTitle(int number)
	{
		return string.Format("Word {0}", number);
	}

	public override string GetSubTitle()
	{
		// Uses the entry key as the stage id, so the subtitle is that stage's word, or empty when
		// there is no such stage.
		WordStageInfo info = WordManager.Instance.GetStageInfo(key);
		if (info != null)
			return info.word;
		else
			return string.Empty;
	}

	public void OnStart()
	{
		Player.Instance.scoreType = Player.ScoreType.WORD;
	}

	public bool CheckSuccess()
	{
		// Never passes, so WordManager.CheckSuccess always falls through to CheckTimer; completion
		// comes from CheckClear.
		return false;
	}

	public void AsClear()
	{
		PlayerPrefs.SetInt(string.Format("WORD_{0}", key), 1);
	}

	public override bool IsCleared()
	{
		return (PlayerPrefs.GetInt(string.Format("WORD_{0}", key), 0) == 1) ? true : false;
	}
};

public class WordManager : MonoSingleton<WordManager>
{
	/// <summary>
	/// Every entry has type 1, value 1 and time 0, so CheckTimer never counts down; only speed
	/// varies, from 75 to 90.
	/// </summary>
	static Dictionary<int, WordTable> table = new Dictionary<int, WordTable>()
	{
		{1, new WordTable(1, 1, 1, 75, 0)},
		{2, new WordTable(2, 1, 1, 75, 0)},
		{3, new WordTable(3, 1, 1, 75, 0)},
		{4, new WordTable(4, 1, 1, 75, 0)},
		{5, new WordTable(5, 1, 1, 75, 0)},
		{6, new WordTable(6, 1, 1, 80, 0)},
		{7, new WordTable(7, 1, 1, 80, 0)},
		{8, new WordTable(8, 1, 1, 80, 0)},
		{9, new WordTable(9, 1, 1, 80, 0)},
		{10, new WordTable(10, 1, 1, 80, 0)},
		{11, new WordTable(11, 1, 1, 85, 0)},
		{12, new WordTable(12, 1, 1, 85, 0)},
		{13, new WordTable(13, 1, 1, 85, 0)},
		{14, new WordTable(14, 1, 1, 85, 0)},
		{15, new WordTable(15, 1, 1, 90, 0)},
	};

	public WordStageInfo[] stageList;

	public int curStageId;
	public WordTable curInfo;
	float timer;
	public bool bComplete;

	/// <summary>
	/// Letter models that GetWordModel finds by GameObject name.
	/// </summary>
	public GameObject[] characters;
	/// <summary>
	/// One-character strings of the stage word; gainedWord is parallel and holds null until that
	/// position is collected.
	/// </summary>
	public string[] neededWord;
	string[] gainedWord;

	public WordTable GetInfo(int id)
	{
		if (!table.TryGetValue(id, out WordTable info))
			return null;

		return info;
	}

	public WordStageInfo GetStageInfo(int id)
	{
		if (stageList.Length < id || id < 1)
			return null;

		return stageList[id - 1];
	}

	public void StartMission(int id)
	{
		dcUtil.Log("WordManager.StartMission");
		dcUtil.Log(id);

		if (stageList.Length < id)
			return;

		GameInfo.Instance.Score = 0f;
		bComplete = false;

		curStageId = id;
		curInfo = GetInfo(id);

		GameLogic.gameMode = GameMode.WORD;
		// Ids missing from the table leave curInfo null here, so only ids 1 to 15 can be started.
		curInfo.OnStart();

		StageManager.Instance.Init();
		StageManager.Instance.GenerateChallengeMap(stageList[id - 1].stageList, 1);

		GameInfo.LogEventChallengeBegin("WORD", id);

		WordStageInfo stageInfo = GetStageInfo(id);

		if (stageInfo != null)
		{
			neededWord = new string[stageInfo.word.Length];
			gainedWord = new string[stageInfo.word.Length];

			for (int i = 0; i < stageInfo.word.Length; ++i)
			{
				neededWord[i] = stageInfo.word.Substring(i, 1);
				dcUtil.Log(neededWord[i]);
			}
		}
	}

	public void OnStart()
	{
		UI.Instance.challengeReady.gameObject.SetActive(false);
		GameController.Instance.gamestateReady.End();
	}

	public void OnEndReached()
	{
		Player.Instance.spline.onEndReached += EndReached;
	}

	public void EndReached()
	{
		dcUtil.Log("spline.onEndReached");
		StageManager.Instance.GenerateChallengeMap(stageList[curStageId - 1].stageList, 1);
		Player.Instance.spline.computer = StageManager.Instance.GetNextMap();
		Player.Instance.spline.Restart(0);
		Player.Instance.LevelUp();
	}

	public void SetSpeed()
	{
		if (curInfo != null)
		{
			Player.Instance.SetSpeed(curInfo.speed);
		}

		// Also redraws the word, which right after StartMission shows no letter collected.
		UpdateIngameUI();
	}
	public void CheckSuccess()
	{
		if (bComplete) return;

		if (curInfo != null)
		{
			if (curInfo.CheckSuccess())
			{
				OnComplete();
			}
			else
			{
				CheckTimer();
			}
		}
	}

	public void CheckTimer()
	{
		if (bComplete) return;

		if (curInfo != null && curInfo.time > 0)
		{
			timer += Time.deltaTime;

			UI.Instance.ingame.challengeSec.text = string.Format("{0}", (int)(curInfo.time - timer));
			if (timer > curInfo.time)
			{
				GameLogic.Instance.Dead();
				UI.Instance.challengeFail.textFail.text = "TIME OVER";
			}
		}
	}

	public void OnComplete()
	{
		dcUtil.Log("OnComplete");
		bComplete = true;

		Player.Instance.BecomeInvincible(duration: 5.0f);
		GameInfo.Instance.IncreaseGameStat(GameInfo.STAT_CLEARCLASSIC);

		// At 1.5 s the word text pulses to 1.5x and back over 0.2 s; 0.5 s later GrayScale goes
		// full and the complete panel shows; after 1.5 s more the game state ends, about 3.5 s in
		// all.
		DOTween.Sequence().
			AppendInterval(1.5f).
			AppendCallback(() =>
			{
				DOTween.Sequence().
				Append(UI.Instance.ingame.wordText.rectTransform.DOScale(1.5f, 0.1f)).
					Append(UI.Instance.ingame.wordText.rectTransform.DOScale(1.0f, 0.1f));
			}).AppendInterval(0.5f).AppendCallback(() =>
			{
				Camera.main.GetComponent<GrayScale>().ScaleAmount = 1.0f;
				UI.Instance.challengeComplete.Show();
				UI.Instance.ingame.gameObject.SetActive(false);
			}).AppendInterval(1.5f).AppendCallback(() =>
			{
				var gameController = GameController.Instance;
				gameController.SetGameState(GameController.State.END);
				Player.Instance.BreakMove();
			});

		// Checked before AsClear persists the clear, so bChallengeClear is set only the first time
		// this entry is cleared.
		if (!curInfo.IsCleared())
			StageManager.Instance.bChallengeClear = true;

		curInfo.AsClear();
		GameInfo.Instance.ForceAds = true;
		GameController.bShowChallenge = true;

		Player.Instance.ShowChallengeCompleteFx();

		GameInfo.LogEventChallengeComplete("WORD", curStageId);

		// Advances the stored challenge stage to one past StageManager's last one when the
		// challenge map is used.
		if (GameInfo.Instance.UseChallengeMap)
			GameInfo.Instance.UpdateLastChallengeStage(StageManager.Instance.challengeLastStage + 1);
	}

	IEnumerator GoToMain()
	{
		yield return new WaitForSeconds(1f);

		OnGoMain();
		StopCoroutine("GoToMain");
	}
	public void OnFail()
	{
		UI.Instance.challengeFail.Show();
	}

	public void OnGoMain()
	{
		UI.Instance.fade.gameObject.SetActive(true);

		var gameController = GameController.Instance;
		gameController.SetGameState(GameController.State.END);
		Player.Instance.spline.followSpeed = 0f;
		gameController.gamestateEnd.OnGoMain();
		GameController.bShowChallenge = true;

		if (!bComplete)
			GameInfo.LogEventChallengeFail("WORD", curStageId);
	}

	public void OnRevive()
	{
		timer = 0;
		UI.Instance.challengeFail.textFail.text = "FAIL";
		GameInfo.LogEventChallengeRevive("WORD", curStageId);
		UIChallenge.prevStageId = 0;
	}

	public int GetTableCount()
	{
		return table.Count;
	}

	public int GetClearCount()
	{
		int count = 0;
		foreach (var elem in table)
		{
			if (elem.Value.IsCleared()) count++;
		}

		return count;
	}

	public GameObject GetWordModel(string character)
	{
		for (int i = 0; i < characters.Length; ++i)
		{
			GameObject go = characters[i];

			if (go == null) continue;

			// Matches the whole object name, so each model must be named exactly as its character.
			if (go.name == character)
			{
				return go;
			}
		}

		return null;
	}

	public void GainWord(string character)
	{
		int createIndex = -1;

		// Takes the first matching position still empty: in "APPLE" the first P fills index 1 and
		// the second fills index 2; a third only replays the animation at index 2.
		for (int i = 0; i < neededWord.Length; ++i)
		{
			if (neededWord[i] == character)
			{
				createIndex = i;

				if (gainedWord[i] == null)
				{
					gainedWord[i] = character;
					AnimationGainWord(character, i, () => { UpdateIngameUI(); });

					// Runs right away, so completion does not wait for the pickup animation or its
					// redraw.
					CheckClear();
					return;
				}
			}
		}

		// A letter not in the word leaves createIndex at -1 and does nothing.
		if (createIndex > -1)
		{
			AnimationGainWord(character, createIndex, () => { });
		}
	}

	public void AnimationGainWord(string character, int index, System.Action callback)
	{
		Player.Instance.ShowGainWord(character, index, callback);
	}

	public void UpdateIngameUI()
	{
		UI.Instance.ingame.wordText.text = string.Empty;

		for (int i = 0; i < neededWord.Length; ++i)
		{
			// Collected positions are wrapped in a rich-text color tag: "CAT" with C collected
			// becomes the tagged C followed by "AT".
			if (neededWord[i] == gainedWord[i])
			{

				UI.Instance.ingame.wordText.text += string.Format("<color='#4D4D4DFF'>{0}</color>", neededWord[i]);
			}
			else
			{
				UI.Instance.ingame.wordText.text += neededWord[i];
			}
		}
	}

	public bool CheckClear()
	{
		// Any uncollected position stops the check; an empty word passes at once.
		for (int i = 0; i < neededWord.Length; ++i)
		{
			if (neededWord[i] != gainedWord[i])
			{
				return false;
			}
		}

		OnComplete();
		return true;
	}

	public bool HasNewStage()
	{
		if (PlayerPrefs.GetInt("WORDMODELIST_SHOWED", 0) < GetTableCount())
			return true;

		return false;
	}

	public void SetShowedStage()
	{
		PlayerPrefs.SetInt("WORDMODELIST_SHOWED", GetTableCount());
	}
}
