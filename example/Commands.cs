using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands of the example, one per line; the tests drive the game through the same
/// calls. Run returns what the command prints (empty for most).
/// </summary>
public static class Commands
{
	/// <summary>Builds the scene and runs its first second (pools, first road, ready screen).</summary>
	public static void Start()
	{
		Host.Load(Scene.Build);
		Host.Run(1f);
	}

	public static string Run(string line)
	{
		string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";

		try
		{
			switch (words[0])
			{
				case "press":
					if (words.Length == 3 || words.Length == 4)
						return Press(words[1], words[2], words.Length == 4 ? words[3] : null);
					break;
				case "drag":
					if (words.Length == 2)
						return Drag(Number(words[1]));
					break;
				case "wait":
					if (words.Length == 2)
					{
						Host.Run(Number(words[1]));
						return "";
					}
					break;
				case "pause":
				case "resume":
					if (words.Length == 1)
					{
						Host.SendApplicationPause(words[0] == "pause");
						return "";
					}
					break;
				case "show":
					if (words.Length == 1)
						return Show();
					break;
				case "quit":
					return "";
				default:
					return "unknown command: " + words[0] + " (press, drag, wait, pause, resume, show, quit)";
			}
		}
		catch (FormatException e)
		{
			return "bad argument: " + e.Message;
		}
		return "usage: press <object> <Method> [arg] | drag <dx> | wait <seconds> | pause | resume | show | quit";
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// What a scene Button does: the public method on the first component of the named active
	/// GameObject that has it, then on the components its ButtonTargets name. "Name#2" is the second
	/// active object of that name; a clone ("Name(Clone)") answers to its prefab's name.
	/// </summary>
	static string Press(string target, string method, string arg)
	{
		GameObject go = FindActive(target);
		if (go == null)
			return "no active object named " + target;

		var components = new List<Component>(go.GetComponents<Component>());
		ButtonTargets buttons = go.GetComponent<ButtonTargets>();
		if (buttons != null)
			components.AddRange(buttons.targets);

		int argc = arg == null ? 0 : 1;
		foreach (Component c in components)
		{
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != method || ps.Length < argc || (ps.Length > argc && !ps[argc].IsOptional))
					continue;

				var args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					args[i] = i < argc ? Convert(arg, ps[i].ParameterType) : ps[i].DefaultValue;
				try
				{
					m.Invoke(c, args);
				}
				catch (TargetInvocationException e)
				{
					// As in Unity, an exception in a button handler is logged.
					Exception inner = e.InnerException ?? e;
					Debug.LogError(inner.GetType().Name + ": " + inner.Message + " (" + c.GetType().Name + "." + method + ")");
				}
				return "";
			}
		}
		return target + " has no public method " + method + " taking " + argc + " argument" + (argc == 1 ? "" : "s");
	}

	static GameObject FindActive(string target)
	{
		int index = 1;
		int hash = target.LastIndexOf('#');
		if (hash > 0)
		{
			index = int.Parse(target.Substring(hash + 1), CultureInfo.InvariantCulture);
			target = target.Substring(0, hash);
		}

		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.name == target || t.name == target + "(Clone)")
			{
				if (--index == 0)
					return t.gameObject;
			}
		}
		return null;
	}

	static object Convert(string text, Type type)
	{
		if (type == typeof(int))
			return int.Parse(text, CultureInfo.InvariantCulture);
		if (type == typeof(bool))
			return text != "0" && !text.Equals("false", StringComparison.OrdinalIgnoreCase);
		if (type == typeof(float))
			return Number(text);
		if (type == typeof(string))
			return text;
		if (type.IsEnum && Enum.TryParse(type, text, true, out object value))
			return value;
		throw new FormatException(text + " is not a " + type.Name);
	}

	/// <summary>
	/// Holds the pointer at the screen centre, moves it dx pixels over ten frames and lets go.
	/// </summary>
	static string Drag(float dx)
	{
		Vector3 start = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
		Host.SetPointer(true, start);
		Host.Step();
		for (int i = 1; i <= 10; i++)
		{
			Host.SetPointer(true, start + new Vector3(dx * i / 10f, 0f, 0f));
			Host.Step();
		}
		Host.SetPointer(false, start + new Vector3(dx, 0f, 0f));
		Host.Step();
		return "";
	}

	/// <summary>
	/// One status line, then what was logged since the last show.
	/// </summary>
	static string Show()
	{
		var sb = new StringBuilder();
		GameController game = GameController.Instance;
		GameInfo info = GameInfo.Instance;
		Player player = Player.Instance;

		string state = game == null ? "-" : game.IsReady() ? "READY" : game.IsPlaying() ? "PLAYING" : "END";
		sb.AppendFormat(CultureInfo.InvariantCulture, "t={0:0.0}s {1} {2}", Time.time, state, GameLogic.gameMode);
		if (info != null)
			sb.AppendFormat(CultureInfo.InvariantCulture, " score={0} best={1}", (int)info.Score, info.BestScore);
		if (player != null)
		{
			sb.AppendFormat(CultureInfo.InvariantCulture, " track={0} ({1:0}%) x={2:0.00} speed={3:0.0}", player.Track, player.spline.clampedPercent * 100f, player.ball.transform.localPosition.x, player.spline.followSpeed);
			sb.Append(player.IsLive ? "" : " dead");
			if (GameLogic.gameMode == GameMode.RACE && RaceManager.Instance != null)
				sb.AppendFormat(" rank={0}/{1} stage={2}", player.Rank, RaceManager.Instance.aiList.Count + 1, RaceManager.Instance.curStageId);
		}
		if (info != null)
			sb.AppendFormat(CultureInfo.InvariantCulture, " coins={0} stars={1} lives={2}", info.Coin, info.Star, info.ReviveLife);
		if (player != null)
			sb.Append(" colour=" + player.sphere.tag);
		if (SkinManager.Instance != null)
			sb.AppendFormat(CultureInfo.InvariantCulture, " skin={0} tail={1} road={2}", SkinManager.Instance.skinId, TailManager.Instance.tailId, RoadManager.Instance.roadId);
		if (UI.Instance != null && UI.Instance.noticePopup.gameObject.activeSelf)
			sb.Append(" notice=\"" + UI.Instance.noticePopup.text.text + "\"");
		if (UI.Instance != null && UI.Instance.challengeFail.gameObject.activeSelf && UI.Instance.challengeFail.textFail.text.Length > 0)
			sb.Append(" fail=\"" + UI.Instance.challengeFail.textFail.text + "\"");
		sb.Append(" screens=" + ActiveScreens());
		GrayScale gray = Camera.main != null ? Camera.main.GetComponent<GrayScale>() : null;
		if (gray != null && gray.enabled && gray.ScaleAmount > 0f)
			sb.Append(" grayscale");
		sb.Append(Effects());

		foreach (string log in Host.Logs)
			sb.Append("\n  " + log);
		Host.Logs.Clear();
		return sb.ToString();
	}

	// The UI's screens and popups that are showing, by object name.
	static string ActiveScreens()
	{
		UI ui = UI.Instance;
		if (ui == null)
			return "-";

		var names = new List<string>();
		foreach (FieldInfo f in typeof(UI).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			MonoBehaviour c = f.GetValue(ui) as MonoBehaviour;
			if (c != null && c.gameObject.activeInHierarchy && !names.Contains(c.name))
				names.Add(c.name);
		}
		return names.Count == 0 ? "none" : string.Join(",", names);
	}

	// The text effects showing (alerts, "ROAD n", points): each clone's name without "Fx", and its texts.
	static string Effects()
	{
		var names = new List<string>();
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.parent != null || !t.name.StartsWith("Fx") || !t.name.EndsWith("(Clone)") || !t.gameObject.activeInHierarchy)
				continue;
			var texts = new List<string>();
			foreach (Text text in t.GetComponentsInChildren<Text>())
				if (!string.IsNullOrEmpty(text.text))
					texts.Add(text.text);
			string name = t.name.Substring(2, t.name.Length - "Fx(Clone)".Length);
			names.Add(texts.Count == 0 ? name : name + "(\"" + string.Join(" ", texts) + "\")");
		}
		return names.Count == 0 ? "" : " fx=" + string.Join(",", names);
	}
}
