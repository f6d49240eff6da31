/*
 * Checks two library pieces outside the game scenes. ex2DButtonCallback calls a coroutine by name
 * on a component target and sends a message to a GameObject target; while disabled, it halves the
 * sprite and label alpha and switches off the collider. The Windows Phone wrappers only write one
 * trace line per call and never call back. A trace listener is added for the test and removed in
 * finally, so it catches only these lines.
 */
using System.Collections;
using System.Diagnostics;
using System.IO;
using SydaRel;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	// A click target: a coroutine started by name, a message sent to its object.
	class Target : MonoBehaviour
	{
		public string called = "";
		IEnumerator Serve() { yield return null; called += "Serve "; }
		void Smash() { called += "Smash "; }
	}

	[Fact]
	public void ButtonCallbackCallsItsTargetAndDisabledWidgetFadesAndComesBack()
	{
		// Reset starts from an empty scene, so only this test's objects and exceptions count.
		EngineHost.Reset();
		Target target = new GameObject("target").AddComponent<Target>();
		GameObject go = new GameObject("button");
		go.AddComponent<BoxCollider>();
		exSprite sprite = go.AddComponent<exSprite>();
		exSpriteFont label = new GameObject("label").AddComponent<exSpriteFont>();
		label.transform.parent = go.transform;
		ex2DButtonCallback button = go.AddComponent<ex2DButtonCallback>();
		button.Target = target; button.MethodName = "Serve";
		// One frame lets the new components start before any message is sent.
		EngineHost.Frames(1);

		go.SendMessage("OnMouseUpAsButton");
		// Two frames let the Serve coroutine pass its yield and append its name.
		EngineHost.Frames(2);
		button.Target = target.gameObject; button.MethodName = "Smash"; button.buttonClickMode = ex2DButtonCallback.ClickMode.BUTTON_DOWN;
		// In BUTTON_DOWN mode OnMouseDown fires the call, here a message to the GameObject target.
		go.SendMessage("OnMouseDown");
		Assert.Equal("Serve Smash ", target.called);

		button.enabled = false;
		Assert.Equal(0.5f, sprite.color.a);
		Assert.Equal(0.5f, label.topColor.a);
		Assert.False(go.collider.enabled);
		// With the button disabled, OnMouseDown calls nothing.
		go.SendMessage("OnMouseDown");
		Assert.Equal("Serve Smash ", target.called);

		button.enabled = true;
		Assert.Equal(1f, sprite.color.a);
		Assert.Equal(1f, label.botColor.a);
		Assert.True(go.collider.enabled);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void WindowsPhonePartsOnlySayTheyNeedThePhonePlayer()
	{
		StringWriter lines = new StringWriter();
		TextWriterTraceListener listener = new TextWriterTraceListener(lines);
		Trace.Listeners.Add(listener);
		bool answered = false;
		try
		{
			WPMessageBox.Show("Quit?", "Jump Smash", WPMessageBoxButton.OKCancel, r => answered = true);
			WPWebBrowser.Open("http://127.0.0.1/", () => answered = true);
			Assert.False(WPWebBrowser.IsOpen());
		}
		finally { Trace.Listeners.Remove(listener); }
		// Three lines, one per call, IsOpen included; "\r" is removed so line endings do not
		// matter.
		Assert.Equal("WPMessageBox only works in Windows Phone player.\nWPWebBrowser only works in Windows Phone player.\nWPWebBrowser only works in Windows Phone player.\n", lines.ToString().Replace("\r", ""));
		// Neither callback ran.
		Assert.False(answered);
	}
}
