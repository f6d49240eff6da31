/*
 * Stores two caller-assigned delegates, each taking an action to run on a particular thread.
 */
using System;

namespace SydaRel
{
    public static class Dispatcher
    {
        /// <summary>
        /// Both fields start null until a setter assigns them, so invoking one earlier throws.
        /// </summary>
        static Action<Action> invokeOnUIThread;
        static Action<Action> invokeOnAppThread;

        public static Action<Action> InvokeOnUIThread
        {
            get { return invokeOnUIThread; }
            set { invokeOnUIThread = value; }
        }

        public static Action<Action> InvokeOnAppThread
        {
            get { return invokeOnAppThread; }
            set { invokeOnAppThread = value; }
        }
    }


}
