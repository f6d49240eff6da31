// A player's input in a match, as the tests give it: taps and swipes are the mouse (as Unity gives the first touch on
// Android, which InputManager reads).
using System;
using UnityEngine;

static class Play
{
	static GameManager Game { get { return GameManager.Instance; } }
	static CharacterStatus Player { get { return Game.playerCharacter; } }

	public static readonly Vector3 Bottom = new Vector3(512f, 150f, 0f);

	public static void Tap(Vector3 at)
	{
		Input.HostMouse(at, true);
		EngineHost.Frame();
		Input.HostMouse(at, false);
		EngineHost.Frame();
	}

	public static void Swipe(Vector3 from, Vector3 to)
	{
		for (int i = 0; i <= 6; i++)
		{
			Input.HostMouse(Vector3.Lerp(from, to, i / 6f), i < 6);
			EngineHost.Frame();
		}
	}

	public static string Message { get { return Game.gameMessageBar.GetComponentInChildren<exSpriteFont>().text; } }

	public static bool MyServe { get { return Game.CurrentStarter == Player && InputManager.Instance.EnableSwipe && InputManager.Instance.GetIsPlayerInputEnabled() && !Player.GetHasBallData(); } }

	// The shuttle the opponent has just sent is coming down inside the player's court (its landing marker shows where)
	public static bool Incoming
	{
		get
		{
			Bounds court = Game.playerCourtArea.collider.bounds;
			Vector3 marker = Game.ballTouchingGroundMarker.transform.position;
			return Game.CurrentHitter == Game.opponentCharacter && InputManager.Instance.EnableSwipe && !Player.GetHasBallData()
				&& marker.x > court.min.x && marker.x < court.max.x && marker.z > court.min.z && marker.z < court.max.z;
		}
	}

	// What a player does until the condition holds (false if it still does not after the steps): serves with a swipe towards
	// the open service box, returns a shuttle coming into his court (unless told not to), taps to go on after a game; one who
	// keeps running taps from side to side of his court while his shot is on the other side.
	public static bool Until(Func<bool> condition, int steps = 20000, bool returns = true, bool runs = false)
	{
		for (int i = 0; i < steps; i++)
		{
			if (condition()) return true;
			if (MyServe) Swipe(Bottom, new Vector3(512f - Mathf.Sign(Player.transform.position.x) * 200f, 550f, 0f));
			else if (returns && Incoming) Swipe(Bottom, new Vector3(512f, 600f, 0f));
			else if (Message.EndsWith(" wins in this Game!")) { Tap(new Vector3(512f, 700f, 0f)); EngineHost.Frames(15); }
			else if (runs && Game.CurrentHitter == Player && Player.transform.position == Player.GetComponent<TargetedMovement>().TargetPosition) Tap(new Vector3(Player.transform.position.x < 0f ? 774f : 250f, 250f, 0f));
			else EngineHost.Frame();
		}
		return condition();
	}
}
