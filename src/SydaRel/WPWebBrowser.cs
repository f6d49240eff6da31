/*
 * Offers open, close and open-state calls for a web browser that here only write a debug line.
 */
using System;
using System.Diagnostics;

namespace SydaRel
{
    public class WPWebBrowser
    {
        public static void Open(string url, Action closeWebBrowserCallback)
        {
            Debug.WriteLine("WPWebBrowser only works in Windows Phone player.");
        }

        public static void Close()
        {
            Debug.WriteLine("WPWebBrowser only works in Windows Phone player.");
        }

        /// <summary>
        /// Always reports false, since nothing is ever opened.
        /// </summary>
        public static bool IsOpen()
        {
            Debug.WriteLine("WPWebBrowser only works in Windows Phone player.");

            return false;
        }
    }
}
