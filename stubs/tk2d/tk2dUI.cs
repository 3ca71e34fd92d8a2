// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUITouch, tk2dUIManager, tk2dUIMask, tk2dUITextInput).
// There is no touch hit-testing: the player or a test taps an item by calling its SimulateClick (an item
// whose 2D collider is disabled is not hit, as in tk2d), which
// raises what a real tap raises, in order: OnDown, OnUp, OnClick, OnRelease, each followed by the
// item's SendMessage to sendMessageTarget (method names set on the item; the item is the argument).
// Touch.position holds the screen point of the tap. Masks and text inputs keep their settings.
using System;
using UnityEngine;

public class tk2dUITouch
{
	public Vector2 position;
}

public class tk2dUIManager : MonoBehaviour
{
	[NonSerialized] private static tk2dUIManager _instance;

	[SerializeField] private bool _inputEnabled = true;

	// The scene's manager; one is made when the scene holds none.
	public static tk2dUIManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<tk2dUIManager>();
			if (_instance == null)
				_instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return _instance;
		}
	}

	public bool InputEnabled
	{
		get => _inputEnabled;
		set => _inputEnabled = value;
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;

	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = string.Empty;
	public string SendMessageOnUpMethodName = string.Empty;
	public string SendMessageOnClickMethodName = string.Empty;
	public string SendMessageOnReleaseMethodName = string.Empty;

	[NonSerialized] private tk2dUITouch _touch;

	public tk2dUITouch Touch => _touch ??= new tk2dUITouch();

	// A tap at the middle of the screen.
	public bool SimulateClick() => SimulateClick(new Vector2(Screen.width / 2f, Screen.height / 2f));

	public bool SimulateClick(Vector2 position) => SimulateClick(position, position);

	// A tap pressed at downPosition and lifted at upPosition (a swipe when they differ). Nothing happens,
	// and false is returned, when the item is inactive or disabled, its collider is disabled or the UI
	// manager's input is off.
	public bool SimulateClick(Vector2 downPosition, Vector2 upPosition)
	{
		if (!gameObject.activeInHierarchy || !enabled || GetComponent<Collider2D>() is Collider2D hit && !hit.enabled || !tk2dUIManager.Instance.InputEnabled)
			return false;
		Touch.position = downPosition;
		Raise(OnDown, SendMessageOnDownMethodName);
		Touch.position = upPosition;
		Raise(OnUp, SendMessageOnUpMethodName);
		Raise(OnClick, SendMessageOnClickMethodName);
		Raise(OnRelease, SendMessageOnReleaseMethodName);
		return true;
	}

	private void Raise(Action handlers, string methodName)
	{
		handlers?.Invoke();
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
			sendMessageTarget.SendMessage(methodName, this);
	}
}

public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1f, 1f);
	public float depth = 1f;
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

	// Nothing is drawn, so there is no mask mesh to rebuild.
	public void Build() { }
}

public class tk2dUITextInput : MonoBehaviour
{
	public tk2dTextMesh inputLabel;
	public tk2dTextMesh emptyDisplayLabel;

	[SerializeField] private string _text = string.Empty;
	[NonSerialized] private bool _focused;

	// The typed text; it is shown in the input label.
	public string Text
	{
		get => _text;
		set
		{
			_text = value;
			if (inputLabel != null)
				inputLabel.text = value;
		}
	}

	public bool IsFocus => _focused;

	public void SetFocus(bool focus) => _focused = focus;
}
