using System;

using Android.Runtime;

using Cirrious.CrossCore;
using Cirrious.CrossCore.Exceptions;
using Cirrious.CrossCore.Platform;
using Cirrious.MvvmCross.Droid.Views;

using Microsoft.AppCenter.Crashes;

namespace FoodSafety.Droid.Views
{
    /// <summary>
    /// Abstract class used as a parent class for views. Sets up exception handeling.
    /// </summary>
    public abstract class BaseView : MvxActivity
    {
        /// <summary>
        /// Method for handeling on create.
        /// </summary>
        /// <param name="bundle">The Bundle from OnCreate().</param>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // Both events are process-wide. The first covers managed exceptions and the second
            // covers exceptions raised through the Android runtime. The handlers are static and
            // removed before they are added, so each is attached once however often OnCreate runs.
            AppDomain.CurrentDomain.UnhandledException -= HandleUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser -= HandleAndroidException;
            AndroidEnvironment.UnhandledExceptionRaiser += HandleAndroidException;
        }

        /// <summary>
        /// Handles unhandled exceptions and tracks them to the error reporter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The arguments.</param>
        protected static void HandleUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // ExceptionObject is cast to Exception before it is logged and reported.
            Exception newExc = (Exception)args.ExceptionObject;
            Mvx.Trace(MvxTraceLevel.Error, "Exception: {0}", newExc.ToLongString());
            Crashes.TrackError(newExc);
        }

        /// <summary>
        /// Handles Android exceptions and tracks them to the error reporter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The RaiseThrowableEventArgs argument e.</param>
        protected static void HandleAndroidException(object sender, RaiseThrowableEventArgs e)
        {
            Exception exc = e.Exception;
            // The trace is written before the report. Handled is left unset, so the exception
            // still goes on to its default handling after being reported.
            Mvx.Trace(MvxTraceLevel.Error, "Exception: {0}", e.Exception.ToLongString());
            Crashes.TrackError(exc);
        }
    }
}
