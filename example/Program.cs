using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>The start: loads the game scene (it loads the GUI scene), then runs typed commands.</summary>
public static class Program
{
	const string USAGE = "usage: send MESSAGE | click NAME | key KEY | swipe left|right|up|down | tilt left|right|none | wait SECONDS | pause | resume | show | inspect NAME | quit";
	const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
	static readonly string[] POPUPS = { "AlertMessage", "ConfirmQuit", "ConfirmEraseTrainingScore" };
	static readonly CultureInfo INV = CultureInfo.InvariantCulture;

	public static void Main(string[] pArgs)
	{
		Host.RegisterScene("GameScene", GameScene.Build);
		Host.RegisterScene("GUIAssemblyScene", GuiScene.Build);
		Host.LoadScene("GameScene");
		if (Array.IndexOf(pArgs, "--autoturn") >= 0 && GameInterface.Instance != null)
			GameInterface.Instance.AutoTurn = true;
		Host.Run(1f);

		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (line == "quit")
				break;
			// After an action the states settle for half a second.
			if (Run(line))
				Host.Run(0.5f);
		}
	}

	static bool Run(string pLine)
	{
		int space = pLine.IndexOf(' ');
		string cmd = space < 0 ? pLine : pLine.Substring(0, space);
		string arg = space < 0 ? "" : pLine.Substring(space + 1).Trim();
		switch (cmd)
		{
			case "send":
				List<GameObject> receivers = Active().Where(g => HasMethod(g, arg)).ToList();
				foreach (GameObject go in receivers)
					go.SendMessage(arg, SendMessageOptions.DontRequireReceiver);
				if (receivers.Count == 0) Console.WriteLine("no active object has " + arg);
				return receivers.Count > 0;
			case "click":
				GameObject target = Active().FirstOrDefault(g => g.name == arg);
				if (target == null) { Console.WriteLine("no active object " + arg); return false; }
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return true;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(arg, true, out key)) break;
				Host.PressKey(key);
				return true;
			case "swipe":
				int d = Array.IndexOf(new[] { "left", "right", "up", "down" }, arg);
				if (d < 0) break;
				Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
				Vector2 to = from + new[] { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1) }[d] * 100;
				Touch(from, TouchPhase.Began);
				Touch(to, TouchPhase.Moved);
				Touch(to, TouchPhase.Ended);
				return true;
			case "tilt":
				// LandscapeLeft: the rider leans left when -acceleration.y * 3 <= -0.3.
				int t = Array.IndexOf(new[] { "left", "none", "right" }, arg);
				if (t < 0) break;
				Host.Acceleration = new Vector3(0, 0.5f - 0.5f * t, 0);
				return true;
			case "wait":
				float seconds;
				if (!float.TryParse(arg, NumberStyles.Float, INV, out seconds)) break;
				Host.Run(seconds);
				return false;
			case "pause":
			case "resume":
				Host.ApplicationPause(cmd == "pause");
				return true;
			case "show":
				Show();
				return false;
			case "inspect":
				Inspect(arg);
				return false;
		}
		Console.WriteLine(USAGE);
		return false;
	}

	static void Touch(Vector2 pPosition, TouchPhase pPhase)
	{
		Host.Touches.Clear();
		Host.Touches.Add(new Touch { fingerId = 0, position = pPosition, phase = pPhase });
		Host.Frame();
		Host.Touches.Clear();
	}

	static void Show()
	{
		List<string>[] kinds = { new List<string>(), new List<string>(), new List<string>() };
		foreach (GameObject go in Active().Where(g => g.GetComponent<Panel>() != null))
			kinds[go.name.StartsWith("BG") ? 1 : Array.IndexOf(POPUPS, go.name) >= 0 ? 2 : 0].Add(go.name);
		Console.WriteLine(string.Join("  ", new[] { "panel", "background", "popup" }.Select((k, i) => k + ": " + (kinds[i].Count == 0 ? "None" : string.Join(", ", kinds[i])))));
		foreach (GameObject go in Active())
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
				Console.WriteLine("  " + go.name + ": " + label.text.Replace("\n", "\\n"));
			if (go.name == "_NetworkActivity")
				Console.WriteLine("  spinner on");
		}
	}

	static void Inspect(string pName)
	{
		GameObject go = Active().FirstOrDefault(g => g.name == pName) ?? Host.Objects.FirstOrDefault(g => g.name == pName);
		if (go == null) { Console.WriteLine("no object " + pName); return; }
		Console.WriteLine(pName + ": position " + Format(go.transform.position) + " local " + Format(go.transform.localPosition) + " rotation " + Format(go.transform.eulerAngles) + " active " + go.activeInHierarchy);
		foreach (Component c in go.GetComponents<Component>())
		{
			Console.WriteLine("  " + c.GetType().Name + (c is Behaviour && !((Behaviour)c).enabled ? " (disabled)" : ""));
			// Static members too (AudioListener.volume); the transform is above.
			const BindingFlags PUBLIC = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
			for (Type type = c.GetType(); !(c is Transform) && !Base(type); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(PUBLIC))
					Print(f.Name, f.FieldType, () => f.GetValue(c));
				// Properties of other types are skipped: some make copies (Renderer.material).
				foreach (PropertyInfo p in type.GetProperties(PUBLIC))
					if (p.GetIndexParameters().Length == 0 && p.CanRead && Simple(p.PropertyType))
						Print(p.Name, p.PropertyType, () => p.GetValue(c));
			}
			Animation anim = c as Animation;
			if (anim != null && anim.clip != null)
			{
				AnimationState state = anim[anim.clip.name];
				Console.WriteLine("    " + state.name + ": enabled " + state.enabled + " time " + Format(state.time) + " speed " + Format(state.speed));
			}
		}
	}

	/// <summary>The bases every component has: members not listed.</summary>
	static bool Base(Type pType)
	{
		return pType == null || pType == typeof(MonoBehaviour) || pType == typeof(Behaviour) || pType == typeof(Component) || pType == typeof(UnityEngine.Object);
	}

	static void Print(string pName, Type pType, Func<object> pGet)
	{
		object value = null;
		try { value = pGet(); } catch (Exception) { }
		if (Simple(pType))
			Console.WriteLine("    " + pName + " = " + Format(value));
		else if (value as UnityEngine.Object != null)
			Console.WriteLine("    " + pName + " = " + ((UnityEngine.Object)value).name);
	}

	static bool Simple(Type pType)
	{
		return pType.IsValueType || pType == typeof(string);
	}

	/// <summary>Vectors, colours and rects as their fields: "(x, y, z)".</summary>
	static string Format(object pValue)
	{
		if (pValue is float)
			return ((float)pValue).ToString("0.###", INV);
		if (pValue is ValueType && !pValue.GetType().IsPrimitive && !pValue.GetType().IsEnum)
			return "(" + string.Join(", ", pValue.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => Format(f.GetValue(pValue)))) + ")";
		return pValue == null ? "null" : Convert.ToString(pValue, INV);
	}

	static IEnumerable<GameObject> Active()
	{
		return Host.Objects.Where(g => g.activeInHierarchy);
	}

	/// <summary>As SendMessage finds methods: any access.</summary>
	static bool HasMethod(GameObject pObject, string pMethod)
	{
		foreach (Component c in pObject.GetComponents<Component>())
			for (Type type = c.GetType(); !Base(type); type = type.BaseType)
				if (type.GetMethods(ALL).Any(m => m.Name == pMethod))
					return true;
		return false;
	}
}
