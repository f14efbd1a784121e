// The start: a console host that plays the Unity engine's part and no more. It builds the game's
// scenes (Scenes), then reads commands, one a line, steps one frame of 0.02 s after each, and prints
// what each did. `dotnet run --project example [save folder]`
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using AssemblyCSharp;
using UnityEngine;

namespace Example
{
	public static class Host
	{
		/// <summary>
		/// This step is used for the first frame, for the frame after each command, and as the
		/// default for the frames command; 0.02 s is 50 frames a second, so "frames 50" steps one
		/// second.
		/// </summary>
		public const float FrameSeconds = 0.02f;

		public static void Main(string[] args)
		{
			// The folder is set before any scene is built, so everything created afterwards sees
			// the chosen path.
			if (args.Length > 0)
				Application.persistentDataPath = args[0];
			Scenes.Start();
			// One frame runs before the first report, so the printed screen already reflects a
			// frame of the freshly built scenes.
			Engine.Frame(FrameSeconds);
			Console.WriteLine(Show());
			string line;
			// The quit check comes first, so once a command has asked to quit, no further line is
			// read.
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
				Console.WriteLine(Run(line));
			// At end of input the game is quit the same way the quit command does it.
			if (!Engine.QuitRequested)
				Application.Quit();
		}

		/// <summary>Runs one command, then one frame; what the command did.</summary>
		public static string Run(string line)
		{
			// Runs of spaces count as one separator; a blank line gives no words and returns an
			// empty reply without stepping a frame.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return string.Empty;
			string result;
			// Only argument, format, index and overflow errors become "error: " replies, e.g.
			// "send" with no object name fails at words[1]; any other exception ends the host.
			try
			{
				result = Execute(words);
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
			{
				result = "error: " + e.Message;
			}
			// After a quit no further frame is stepped.
			if (!Engine.QuitRequested)
				Engine.Frame(FrameSeconds);
			return result;
		}

		static string Execute(string[] words)
		{
			// Everything after the third word, rejoined with single spaces, so "set X UILabel.text
			// hello   world" passes "hello world"; send passes it only when a fourth word exists,
			// else null.
			string rest = string.Join(" ", words.Skip(3));
			switch (words[0])
			{
				case "send":
					return Send(Find(words[1]), words[2], words.Length > 3 ? rest : null);
				case "trigger":
					return Trigger(Find(words[1]), Find(words[2]));
				case "set":
					return Set(Find(words[1]), words[2], rest);
				case "get":
					// Uses the same member lookup as set, but without Guard, so GlobalMain can be
					// read.
					return words[1] + "." + words[2] + " = " + Format(Member(Find(words[1]), words[2], out Component owner).GetValue(owner));
				case "center":
					// The child is looked up by the path parent/child, and the parent's
					// UICenterOnChild is centred on it.
					Find(words[1]).GetComponent<UICenterOnChild>().CenterOn(Find(words[1] + "/" + words[2]).transform);
					return words[1] + " centred on " + words[2];
				case "key":
					// An unknown key name makes Enum.Parse throw ArgumentException, which becomes
					// an error reply.
					Input.PressKey(Enum.Parse<KeyCode>(words[1]));
					return "key " + words[1] + " pressed";
				case "axis":
					Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
					return "axis " + words[1] + " = " + words[2];
				case "tilt":
					// The remaining words are joined with commas, so "tilt 0 -1 0" parses as the
					// vector 0,-1,0.
					Input.SetAcceleration((Vector3)Parse(string.Join(",", words.Skip(1)), typeof(Vector3)));
					return "tilt " + string.Join(" ", words.Skip(1));
				case "frames":
					float seconds = words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : FrameSeconds;
					// Stops early if a frame asks to quit, yet the reply still reports the count
					// that was asked for.
					for (int i = int.Parse(words[1]); i > 0 && !Engine.QuitRequested; i--)
						Engine.Frame(seconds);
					return words[1] + " frames stepped";
				case "pause":
				case "resume":
					Engine.Broadcast("OnApplicationPause", words[0] == "pause");
					return "application " + (words[0] == "pause" ? "paused" : "resumed");
				case "show":
					return Show();
				case "quit":
					Application.Quit();
					return "quit";
			}
			return "unknown command: " + words[0];
		}

		/// <summary>An object by name, or by a path A/B where a name repeats; active objects first.</summary>
		static GameObject Find(string path)
		{
			// Ordering by !activeInHierarchy puts active objects first, because false sorts before
			// true; OrderBy is stable, so among equals the Live order is kept.
			GameObject found = Engine.Live.Where(g => g.HasPath(path)).OrderBy(g => !g.activeInHierarchy).FirstOrDefault();
			if (found == null)
				throw new ArgumentException("no object " + path);
			return found;
		}

		static void Guard(GameObject target)
		{
			// Coins, purchases and progress live in GlobalMain; the host reads them but changes them
			// only through the game's own screens.
			if (target.GetComponent<GlobalMain>() != null)
				throw new ArgumentException("GlobalMain can only be read");
		}

		static string Send(GameObject target, string method, string argument)
		{
			Guard(target);
			object value = null;
			if (argument != null)
			{
				// Searches every MonoBehaviour, including non-public methods, for the first method
				// of that name taking one parameter, and converts the text to its parameter type;
				// with no such method the text is sent unconverted.
				MethodInfo receiver = target.GetComponents(typeof(MonoBehaviour))
					.SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == 1);
				value = receiver == null ? argument : Parse(argument, receiver.GetParameters()[0].ParameterType);
			}
			target.SendMessage(method, value);
			return "sent " + method + " to " + target.name;
		}

		/// <summary>As physics would: only between enabled colliders on active objects.</summary>
		static string Trigger(GameObject target, GameObject other)
		{
			Collider collider = target.GetComponent<Collider>(), otherCollider = other.GetComponent<Collider>();
			if (!target.activeInHierarchy || !other.activeInHierarchy || !collider.enabled || !otherCollider.enabled)
				return "no trigger: " + target.name + " or " + other.name + " has no collider on";
			// DontRequireReceiver lets a target without OnTriggerEnter pass silently; the other
			// object's collider is passed, as physics would pass it.
			target.SendMessage("OnTriggerEnter", otherCollider, SendMessageOptions.DontRequireReceiver);
			return target.name + " was entered by " + other.name;
		}

		static string Set(GameObject target, string member, string text)
		{
			Guard(target);
			// The value is parsed to the member's own type, so a bad number fails before anything
			// is written.
			MemberInfo info = Member(target, member, out Component owner);
			object value = Parse(text, info.ValueType());
			info.SetValue(owner, value);
			return target.name + "." + member + " = " + Format(value);
		}

		/// <summary>A public field or property of the first component of the object that has it.</summary>
		static MemberInfo Member(GameObject target, string name, out Component owner)
		{
			// Components are tried in order and the first one with a public instance field or
			// property of that exact name wins.
			foreach (Component component in target.GetComponents(typeof(Component)))
			{
				MemberInfo found = component.GetType().GetMember(name, BindingFlags.Instance | BindingFlags.Public)
					.FirstOrDefault(m => m is FieldInfo || m is PropertyInfo);
				if (found != null)
				{
					owner = component;
					return found;
				}
			}
			throw new ArgumentException(target.name + " has no member " + name);
		}

		static object GetValue(this MemberInfo member, object owner) { return member is FieldInfo f ? f.GetValue(owner) : ((PropertyInfo)member).GetValue(owner); }

		static void SetValue(this MemberInfo member, object owner, object value)
		{
			if (member is FieldInfo f)
				f.SetValue(owner, value);
			else
				((PropertyInfo)member).SetValue(owner, value);
		}

		static Type ValueType(this MemberInfo member) { return member is FieldInfo f ? f.FieldType : ((PropertyInfo)member).PropertyType; }

		/// <summary>Numbers, true/false, x,y,z, enum names and text.</summary>
		static object Parse(string text, Type type)
		{
			// Needs at least three comma-separated numbers; fewer throws IndexOutOfRangeException,
			// which becomes an error reply, and extra numbers are ignored.
			if (type == typeof(Vector3))
			{
				float[] v = text.Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
				return new Vector3(v[0], v[1], v[2]);
			}
			if (type.IsEnum)
				return Enum.Parse(type, text);
			// With invariant culture, "0.5" becomes a float and "true" a bool; for a string type
			// the text is kept as it is.
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		static string Format(object value) { return Convert.ToString(value, CultureInfo.InvariantCulture); }

		static string PathOf(GameObject go)
		{
			// Builds the path from the root down, e.g. "UI Root/MainMenuPanel/CoinsLabel".
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		/// <summary>What the screen would show: the state, the scene, the active panels, the text of every
		/// active label, the coins and the selected track.</summary>
		public static string Show()
		{
			StringBuilder text = new StringBuilder();
			text.AppendLine("state: " + GameNavigation.CurrentState);
			text.AppendLine("scene: " + Engine.SceneName);
			text.AppendLine("panels: " + string.Join(", ", Engine.Live.Where(g => g.activeInHierarchy && g.GetComponent<UIPanel>() != null).Select(g => g.name)));
			// Only labels on objects active in the hierarchy are listed, each shown by its full
			// path.
			foreach (UILabel label in Engine.Live.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<UILabel>()).Where(l => l != null))
				text.AppendLine("  " + PathOf(label.gameObject) + ": " + label.text);
			// Found by name, so Show needs the startup objects to exist.
			GlobalMain global = GameObject.Find("GlobalMain").GetComponent<GlobalMain>();
			text.AppendLine("coins: " + global.PlayerCoins);
			// The level number is zero-based, so level 0 prints "track: 1".
			text.Append("track: " + (global.SelectedLevelNr + 1) + (global.IsReverseTrackSelected ? " reverse" : " normal"));
			return text.ToString();
		}
	}
}
