/*
 * Turns the first touch into messages sent to each collider hit by a ray cast from the main camera
 * through that touch.
 */
using UnityEngine;

/// <summary>
/// マウス入力を簡潔にします
/// </summary>
public static class UserInput {

    public enum KeyState {None=-1, Down=1, Up=3, Button=2}

    static RaycastHit[] getCurrentHits(Camera c)
    {
	    // Also stores the touch position and its ray, which keep their last values while there is
	    // no touch.
	    MousePosition = Input.touches[0].position;
		MousePositionRay = c.ScreenPointToRay(MousePosition);
		return Physics.RaycastAll(c.ScreenPointToRay(MousePosition));
    }

	public static Vector3 MousePosition;
    public static Ray MousePositionRay;
    static void SendMessages(RaycastHit[] hits, string methodName, params object[] ps) 
    {
		foreach(RaycastHit t in hits) {
			if(null == t.transform) continue;
			// SendMessage passes ps as one object[] argument: element 0 is the KeyState and
			// element 1 is the caller's extra arguments. Objects without the method are skipped
			// without error.
			t.transform.SendMessage(methodName, ps, SendMessageOptions.DontRequireReceiver);
		}
    }

	public static void MouseProcess(string methodName, params object[] p) 
	{
		var c = Camera.main;

		if(Input.touchCount == 0) {
			return;
		}

		var touch = Input.touches[0];
		// Began sends Down, Moved and Stationary send Button, and Ended and Canceled send Up; None
		// is never sent.
		switch (touch.phase)
		{
			case TouchPhase.Began:
				SendMessages(getCurrentHits(c), methodName, KeyState.Down, p);
				break;

			case TouchPhase.Moved:
			case TouchPhase.Stationary:
				SendMessages(getCurrentHits(c), methodName, KeyState.Button, p);
				break;

			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				SendMessages(getCurrentHits(c), methodName, KeyState.Up, p);
				break;
		}

	}
}
