// Stand-in for EasyTouch: EasyJoystick and MovingJoystick.
using UnityEngine;

public class MovingJoystick
{
	public string joystickName;
	public Vector2 joystickAxis;
	public EasyJoystick joystick;
}

// A joystick fed by Press/Release instead of touches: the first press raises On_JoystickMoveStart,
// each update while pressed On_JoystickMove, the release On_JoystickMoveEnd. A disabled (or
// inactive) joystick raises nothing. It moves no transform itself.
public class EasyJoystick : MonoBehaviour
{
	public delegate void JoystickMoveHandler(MovingJoystick move);
	public static event JoystickMoveHandler On_JoystickMoveStart;
	public static event JoystickMoveHandler On_JoystickMove;
	public static event JoystickMoveHandler On_JoystickMoveEnd;

	public string joystickName = "New joystick";
	public Vector2 speed = new Vector2(1f, 1f);
	public Transform XAxisTransform;
	public Transform YAxisTransform;
	bool mPressed;
	Vector2 mAxis;

	bool live { get { return enabled && gameObject.activeInHierarchy; } }

	public void Press(Vector2 axis)
	{
		if (!live) return;
		mAxis = axis;
		if (mPressed) return;
		mPressed = true;
		if (On_JoystickMoveStart != null) On_JoystickMoveStart(Moving());
	}

	public void Release()
	{
		if (!mPressed) return;
		mPressed = false;
		mAxis = new Vector2(0f, 0f);
		if (live && On_JoystickMoveEnd != null) On_JoystickMoveEnd(Moving());
	}

	protected void Update()
	{
		if (mPressed && On_JoystickMove != null) On_JoystickMove(Moving());
	}

	MovingJoystick Moving()
	{
		return new MovingJoystick { joystickName = joystickName, joystickAxis = mAxis, joystick = this };
	}
}
