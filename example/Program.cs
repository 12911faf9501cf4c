/*
 * Registers both scene builders with Host, loads the game scene, optionally turns on AutoTurn,
 * runs one simulated second, then reads one command per line from standard input. Run splits each
 * line into a command and an argument and returns true only for actions, after which Main runs
 * half a second more; wait, show, inspect and failed commands return false. Active filters
 * Host.Objects by activeInHierarchy and backs send, click, show and inspect; HasMethod mirrors
 * SendMessage's lookup, and Inspect prints components through reflection.
 */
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
	/// <summary>
	/// DeclaredOnly, so walking the BaseType chain lists each method once, under the type that
	/// declares it.
	/// </summary>
	const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
	/// <summary>
	/// Must match the popup root names GuiScene creates.
	/// </summary>
	static readonly string[] POPUPS = { "AlertMessage", "ConfirmQuit", "ConfirmEraseTrainingScore" };
	static readonly CultureInfo INV = CultureInfo.InvariantCulture;

	public static void Main(string[] pArgs)
	{
		Host.RegisterScene("GameScene", GameScene.Build);
		Host.RegisterScene("GUIAssemblyScene", GuiScene.Build);
		Host.LoadScene("GameScene");
		// The flag can appear anywhere among the arguments, and it is ignored when no
		// GameInterface exists.
		if (Array.IndexOf(pArgs, "--autoturn") >= 0 && GameInterface.Instance != null)
			GameInterface.Instance.AutoTurn = true;
		Host.Run(1f);

		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with '#' are skipped without being echoed.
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
		string command = space < 0 ? pLine : pLine.Substring(0, space);
		// Splits at the first space: "wait 2.5" gives command "wait" and argument "2.5"; with no
		// space the argument is empty.
		string argument = space < 0 ? "" : pLine.Substring(space + 1).Trim();
		switch (command)
		{
			case "send":
				// Receivers are collected first, so objects that a message switches on or off do
				// not change who gets it.
				List<GameObject> receivers = Active().Where(gameObject => HasMethod(gameObject, argument)).ToList();
				foreach (GameObject go in receivers)
					go.SendMessage(argument, SendMessageOptions.DontRequireReceiver);
				if (receivers.Count == 0)
					Console.WriteLine("no active object has " + argument);
				return receivers.Count > 0;
			case "click":
				GameObject target = Active().FirstOrDefault(gameObject => gameObject.name == argument);
				if (target == null)
				{
					Console.WriteLine("no active object " + argument);
					return false;
				}
				// Returns true even when the object has no OnClick, since no receiver is required.
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return true;
			case "key":
				KeyCode key;
				// Parsing ignores case, so "space" parses as KeyCode.Space; text that does not
				// parse falls through to the usage line.
				if (!Enum.TryParse(argument, true, out key))
					break;
				Host.PressKey(key);
				return true;
			case "swipe":
				int direction = Array.IndexOf(new[] { "left", "right", "up", "down" }, argument);
				if (direction < 0)
					break;
				Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
				// The swipe runs 100 pixels from the screen centre; "up" raises y and "down"
				// lowers it.
				Vector2 to = from + new[] { new Vector2(-1, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1) }[direction] * 100;
				Touch(from, TouchPhase.Began);
				Touch(to, TouchPhase.Moved);
				Touch(to, TouchPhase.Ended);
				return true;
			case "tilt":
				// LandscapeLeft: the rider leans left when -acceleration.y * 3 <= -0.3.
				int tilt = Array.IndexOf(new[] { "left", "none", "right" }, argument);
				if (tilt < 0)
					break;
				// Index 0, 1, 2 gives y 0.5, 0, -0.5; for "left", -0.5 * 3 = -1.5, which is below
				// -0.3.
				Host.Acceleration = new Vector3(0, 0.5f - 0.5f * tilt, 0);
				return true;
			case "wait":
				float seconds;
				if (!float.TryParse(argument, NumberStyles.Float, INV, out seconds))
					break;
				Host.Run(seconds);
				return false;
			case "pause":
			case "resume":
				Host.ApplicationPause(command == "pause");
				return true;
			case "show":
				Show();
				return false;
			case "inspect":
				Inspect(argument);
				return false;
		}
		Console.WriteLine(USAGE);
		return false;
	}

	static void Touch(Vector2 pPosition, TouchPhase pPhase)
	{
		// Each call is one frame with a single touch on finger 0; clearing afterwards keeps the
		// touch to that frame only.
		Host.Touches.Clear();
		Host.Touches.Add(new Touch { fingerId = 0, position = pPosition, phase = pPhase });
		Host.Frame();
		Host.Touches.Clear();
	}

	static void Show()
	{
		string[] kindNames = { "panel", "background", "popup" };
		List<string>[] kinds = { new List<string>(), new List<string>(), new List<string>() };
		// Names starting with "BG" count as backgrounds, names in POPUPS as popups and the rest as
		// panels; an empty group prints None.
		foreach (GameObject go in Active().Where(gameObject => gameObject.GetComponent<Panel>() != null))
		{
			int kind = 0;
			if (go.name.StartsWith("BG"))
				kind = 1;
			else if (Array.IndexOf(POPUPS, go.name) >= 0)
				kind = 2;
			kinds[kind].Add(go.name);
		}
		Console.WriteLine(string.Join("  ", kindNames.Select((kindName, index) => kindName + ": " + (kinds[index].Count == 0 ? "None" : string.Join(", ", kinds[index])))));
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
		// Prefers an active object, then falls back to any object with that name, inactive ones
		// included.
		GameObject go = Active().FirstOrDefault(gameObject => gameObject.name == pName) ?? Host.Objects.FirstOrDefault(gameObject => gameObject.name == pName);
		if (go == null)
		{
			Console.WriteLine("no object " + pName);
			return;
		}
		Console.WriteLine(pName + ": position " + Format(go.transform.position) + " local " + Format(go.transform.localPosition) + " rotation " + Format(go.transform.eulerAngles) + " active " + go.activeInHierarchy);
		foreach (Component component in go.GetComponents<Component>())
		{
			Console.WriteLine("  " + component.GetType().Name + (component is Behaviour && !((Behaviour)component).enabled ? " (disabled)" : ""));
			// Static members too (AudioListener.volume); the transform is above.
			const BindingFlags PUBLIC = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
			// Walks from the component's own type up to the first base listed in Base; a Transform
			// prints no members, since its position is already on the first line.
			for (Type type = component.GetType(); !(component is Transform) && !Base(type); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(PUBLIC))
					Print(field.Name, field.FieldType, () => field.GetValue(component));
				// Properties of other types are skipped: some make copies (Renderer.material).
				foreach (PropertyInfo property in type.GetProperties(PUBLIC))
				{
					// Only non-indexed, readable properties of value types or string are printed.
					if (property.GetIndexParameters().Length == 0 && property.CanRead && Simple(property.PropertyType))
						Print(property.Name, property.PropertyType, () => property.GetValue(component));
				}
			}
			Animation animation = component as Animation;
			if (animation != null && animation.clip != null)
			{
				AnimationState state = animation[animation.clip.name];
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
		try
		{
			// A getter that throws leaves value null, which prints as "null" for simple types.
			value = pGet();
		}
		catch (Exception)
		{
		}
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
		// Structs recurse over their public instance fields, so a Vector3 prints as (1, 0, 2.5);
		// floats keep up to three decimals, so 1.23456 prints as "1.235".
		if (pValue is ValueType && !pValue.GetType().IsPrimitive && !pValue.GetType().IsEnum)
			return "(" + string.Join(", ", pValue.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(field => Format(field.GetValue(pValue)))) + ")";
		return pValue == null ? "null" : Convert.ToString(pValue, INV);
	}

	static IEnumerable<GameObject> Active()
	{
		return Host.Objects.Where(gameObject => gameObject.activeInHierarchy);
	}

	/// <summary>As SendMessage finds methods: any access.</summary>
	static bool HasMethod(GameObject pObject, string pMethod)
	{
		foreach (Component component in pObject.GetComponents<Component>())
		{
			for (Type type = component.GetType(); !Base(type); type = type.BaseType)
			{
				// Matches by name only, for any access and any parameters, on the component's type
				// or a base short of those in Base.
				if (type.GetMethods(ALL).Any(method => method.Name == pMethod))
					return true;
			}
		}
		return false;
	}
}
