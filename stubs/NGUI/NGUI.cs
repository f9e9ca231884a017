// Stand-in for the NGUI interface library (plain): panels, labels, inputs and buttons keep what is set on them; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The interface's root: it scales itself to 2 / screen height each frame, so that one interface
/// unit is one pixel of the screen.
/// </summary>
public class UIRoot : MonoBehaviour
{
	private void Update()
	{
		transform.localScale = Vector3.one * (2f / Screen.height);
	}
}

public class UIPanel : MonoBehaviour
{
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = Color.white;
}

/// <summary>
/// A text field; value is what the user typed.
/// </summary>
public class UIInput : MonoBehaviour
{
	public string value = string.Empty;
}

/// <summary>
/// A callback kept in an interface event's list.
/// </summary>
public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback _callback;

	public EventDelegate(Callback callback)
	{
		_callback = callback;
	}

	public static void Add(List<EventDelegate> list, Callback callback)
	{
		list.Add(new EventDelegate(callback));
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (var del in list.ToArray())
			del._callback();
	}
}

/// <summary>
/// A clickable button. Clicks reach it through its collider, so a disabled collider, a disabled
/// button or a hidden object takes no click.
/// </summary>
public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled
	{
		get
		{
			var collider = GetComponent<Collider>();
			return enabled && (collider == null || collider.enabled);
		}
	}

	/// <summary>
	/// The pointer's click on this button, as the interface camera sends it.
	/// </summary>
	public void OnClick()
	{
		if (isEnabled && gameObject.activeInHierarchy)
			EventDelegate.Execute(onClick);
	}
}

public static class NGUITools
{
	/// <summary>
	/// A copy of prefab under parent, on the parent's layer, at the parent's origin.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab);
		go.name = prefab.name;
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
