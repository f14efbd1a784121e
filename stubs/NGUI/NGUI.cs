// Stand-in for NGUI, the UI library the menus are built with: widgets that hold their values and run
// their change callbacks, the centring scroll list, child creation and the localized texts. Nothing
// is drawn; the host reports what the labels hold.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
	public float alpha = 1;

	/// <summary>Rebuilds the label at once; here there is nothing to draw.</summary>
	public void Update() { }
}

public class UIToggle : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value)
				return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue;

	/// <summary>From 0 to 1.</summary>
	public float value
	{
		get { return mValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (mValue == value)
				return;
			mValue = value;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIPanel : MonoBehaviour { }

public class UIGrid : MonoBehaviour { }

public class UIDragScrollView : MonoBehaviour { }

public class UICamera : MonoBehaviour
{
	/// <summary>The NGUI object under the pointer, if any.</summary>
	public static GameObject hoveredObject;
}

/// <summary>Scrolls a list so that one child stands in its centre.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	public GameObject centeredObject { get; private set; }

	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		if (onFinished != null)
			onFinished();
	}
}

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate(Callback callback) { mCallback = callback; }

	/// <summary>Makes the list hold that one callback.</summary>
	public static void Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		list.Add(new EventDelegate(callback));
	}

	public static bool Remove(List<EventDelegate> list, Callback callback) { return list.RemoveAll(d => d.mCallback == callback) > 0; }

	public static void Execute(List<EventDelegate> list) { list.ToList().ForEach(d => d.mCallback()); }
}

public static class NGUITools
{
	public static float soundVolume = 1;

	/// <summary>Instantiates the prefab under the parent.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject child = (GameObject)Object.Instantiate(prefab);
		child.transform.parent = parent.transform;
		child.layer = parent.layer;
		return child;
	}
}

public static class Localization
{
	static Dictionary<string, string> texts;

	/// <summary>The text for the key in Resources/Localization.txt (one KEY=text a line); an unknown
	/// key gives the key.</summary>
	public static string Localize(string key)
	{
		if (texts == null)
		{
			TextAsset asset = (TextAsset)Resources.Load("Localization", typeof(TextAsset));
			texts = asset.text.Split('\n').Where(l => l.Contains('='))
				.ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).TrimEnd('\r'));
		}
		return texts.TryGetValue(key, out string text) ? text : key;
	}
}
