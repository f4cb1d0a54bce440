// Stand-in for NGUI, written from the game's calls: widgets (sprite, label, texture) keep what the
// scripts set, TweenPosition moves localPosition and reports when done, UIButtonMessage turns a tap
// into a message, SpringPanel moves a panel to its target, NGUITools.AddChild instantiates under a parent.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }

	public void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 30;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

// Moves localPosition from `from` to `to` over `duration` real seconds, then sends callWhenFinished to eventReceiver.
public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float elapsed;

	void Update()
	{
		elapsed += Time.realDelta;
		float t = duration > 0f ? Mathf.Clamp(elapsed / duration, 0f, 1f) : 1f;
		transform.localPosition = from + (to - from) * t;
		if (t < 1f) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this);
	}
}

// Moves its panel to target, then rests.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;

	void Update()
	{
		transform.localPosition = target;
		enabled = false;
	}
}

// A tap on the button (its BoxCollider) sends functionName, with the button, to target.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject);
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Engine.Clone(prefab, parent.transform);
	}
}
