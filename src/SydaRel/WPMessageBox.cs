/*
 * Defines button and result options plus a message box whose Show overloads only write a debug
 * line.
 */
using System;
using System.Diagnostics;

namespace SydaRel
{
    
    public enum WPMessageBoxButton
    {
        OK, 
        OKCancel,
    }

    public enum WPMessageBoxResult
    {
        OK, 
        Cancel,
    }

	public class WPMessageBox
	{
		/// <summary>
		/// The callback is never invoked here, so callers waiting on a result receive nothing.
		/// </summary>
		public static void Show(string message, Action<WPMessageBoxResult> callback)
		{
			Debug.WriteLine("WPMessageBox only works in Windows Phone player.");
		}

		public static void Show(string message, string title, WPMessageBoxButton buttonOption, Action<WPMessageBoxResult> callback)
		{
			Debug.WriteLine("WPMessageBox only works in Windows Phone player.");
		}
	}
}
