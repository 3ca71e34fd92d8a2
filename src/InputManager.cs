/*
 * Singleton component that polls an input source each frame while input is enabled and
 * rebroadcasts gestures through static events. Awake creates a child object with a 1000 by 1000
 * box collider at z -10, switched off at the start. Input counts as enabled exactly when that
 * collider is off. Each Command method wraps its arguments in a data object and raises the
 * matching event only when it has subscribers.
 */
using System;
using UnityEngine;

public class InputManager : MonoBehaviour
{
	protected InputBase _input;

	protected BoxCollider2D _inputDisabler;

	private static InputManager _instance;

	public InputBase CurrentInput
	{
		get
		{
			return this._input;
		}
	}

	public bool InputEnabled
	{
		get
		{
			// Throws if read before Awake has created the collider.
			return !this._inputDisabler.enabled;
		}
		set
		{
			this.InputEnabler(value);
		}
	}

	public static InputManager Instance
	{
		get
		{
			// Caches the first InputManager found in the scene. It stays null, and is searched
			// again on each access, while none exists.
			InputManager._instance = ((!(InputManager._instance == null)) ? InputManager._instance : (UnityEngine.Object.FindObjectOfType(typeof(InputManager)) as InputManager));
			return InputManager._instance;
		}
	}

	protected virtual void Awake()
	{
		GameObject disablerObject = new GameObject("InputDisabler");
		disablerObject.transform.parent = base.transform;
		disablerObject.transform.position = new Vector3(0f, 0f, -10f);
		this._inputDisabler = disablerObject.AddComponent<BoxCollider2D>();
		this._inputDisabler.size = new Vector2(1000f, 1000f);
		// Off at the start, so InputEnabled begins true.
		this._inputDisabler.enabled = false;
		// The mobile input source is the only one set up here, and subclasses can override Awake.
		this._input = new InputMobile();
	}

	private void Update()
	{
		if (this.InputEnabled)
		{
			this._input.ProcessInput();
		}
	}

	public void SwipeCommand(EDIRECTION direction, Vector2 init, Vector2 end, Vector2 distance, float deltaTime, bool onRelease)
	{
		if (InputManager.EventSwipe != null)
		{
			InputManager.EventSwipe(new SwipeData(direction, init, end, distance, deltaTime, onRelease));
		}
	}

	public void MoveCommand(int fingerID, Vector2 previousPos, Vector2 currentPos)
	{
		if (InputManager.EventMove != null)
		{
			InputManager.EventMove(new MoveData(fingerID, previousPos, currentPos));
		}
	}

	public void PressedCommand(int fingerID, Vector2 currentPos)
	{
		if (InputManager.EventPress != null)
		{
			InputManager.EventPress(new PressData(fingerID, currentPos));
		}
	}

	public void ReleasedCommand(int fingerID, Vector2 previousPos, Vector2 currentPos, bool swipped)
	{
		if (InputManager.EventRelease != null)
		{
			InputManager.EventRelease(new ReleaseData(fingerID, previousPos, currentPos, swipped));
		}
	}

	public void AndroidBackCommand()
	{
		if (InputManager.EventAndroidBack != null)
		{
			// Only the most recently added back handler runs. Earlier subscribers are skipped, and
			// DynamicInvoke is given an empty argument array.
			Delegate[] invocationList = InputManager.EventAndroidBack.GetInvocationList();
			invocationList[invocationList.Length - 1].DynamicInvoke(new object[0]);
		}
	}

	protected virtual void InputEnabler(bool enabled)
	{
		// Inverted, so that enabling input turns the collider off.
		this._inputDisabler.enabled = !enabled;
	}

	public static event Action<SwipeData> EventSwipe;

	public static event Action<MoveData> EventMove;

	public static event Action<PressData> EventPress;

	public static event Action<ReleaseData> EventRelease;

	public static event Action EventAndroidBack;
}
