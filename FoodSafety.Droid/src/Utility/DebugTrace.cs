/*
 * Receives MvvmCross trace calls and writes none of them out: every overload returns without
 * recording the level, tag or message, so installing it silences tracing.
 */
using Cirrious.CrossCore.Platform;
using System;

namespace FoodSafety.Droid.Utility
{
    public class DebugTrace : IMvxTrace
    {
        public void Trace(MvxTraceLevel level, string tag, Func<string> message)
        {
        }

        public void Trace(MvxTraceLevel level, string tag, string message)
        {
        }

        public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
        {
            try
            {
            }
            catch (FormatException)
            {
                Trace(MvxTraceLevel.Error, tag, "Exception during trace of {0} {1} {2}", level, message);
            }
        }
    }
}
