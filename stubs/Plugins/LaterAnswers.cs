// Shared part of the plugin stand-ins (not a product): the plugin's object that its answers come through, each on the
// frame after its call; T, that object's own class, gives each plugin its own queue.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LaterAnswers<T> : MonoBehaviour
{
	internal static readonly List<Action> answers = new List<Action>();

	internal static void Later(Action answer) { answers.Add(answer); }

	void Update()
	{
		List<Action> due = new List<Action>(answers);
		answers.Clear();
		foreach (Action answer in due) answer();
	}
}
