/*
 * Reports the input mode from Rewired: GAMEPAD when player 0's last active controller is a
 * joystick, otherwise MOUSE, including when Rewired isn't ready.
 */
using Rewired;
using UnityEngine;

public class ControlMode : MonoBehaviour
{
	public enum InputMode
	{
		MOUSE = 0,
		TOUCH,
		GAMEPAD,
		POINTER
	}

	/// <summary>
	/// Returns null before Rewired is ready.
	/// </summary>
	public static Player GetPlayer()
	{
		if (ReInput.isReady)
		{
			return ReInput.players.GetPlayer(0);
		}
		return null;
	}

	public static InputMode GetCurrentControllerMode()
	{
		if(ReInput.isReady)
		{
			Player player = GetPlayer();
			if(player != null)
			{
				Controller ctrl = player.controllers.GetLastActiveController();
				if(ctrl != null && ctrl.type == Rewired.ControllerType.Joystick)
					{
						return InputMode.GAMEPAD;
					}
			}
		}
		return InputMode.MOUSE;
	}
}
