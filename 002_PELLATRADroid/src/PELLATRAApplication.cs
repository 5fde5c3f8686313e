/*
 * Keeps Plugin.CurrentActivity pointed at the app's latest activity through activity lifecycle
 * callbacks, and records pause state in static fields. OnCreate registers the callbacks, stores OS
 * details in Core settings and links the fingerprint plugin to the tracked activity and a custom
 * dialog. Created, started and resumed set the tracked activity, while stopped and destroyed clear
 * it through clearReferences.
 */
using System;

using Acr.DeviceInfo;
using Android.Content;
using Android.OS;

using Android.App;
using PELLATRA.Core.ViewModels;
using MvvmCross.Droid.Views;
using PELLATRA.Core.Services;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using PELLATRA.Droid.Dialogs;

namespace PELLATRA.Droid
{
    [Application]
    public class PELLATRAApplication : Application, Application.IActivityLifecycleCallbacks
    {
        #region static fields
        public static bool ActivitiesStarted;

        /// <summary>
        /// Set when any activity pauses and cleared when any activity resumes, so moving from one
        /// activity to the next ends with it false.
        /// </summary>
        public static bool ApplicationOnPause;
        public static DateTime ApplicationPauseTime;
        #endregion

        public bool CloseApplication { get; set; }

        public PELLATRAApplication(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            CloseApplication = false;
        }

        public override void OnCreate()
        {
            RegisterActivityLifecycleCallbacks(this);
            Core.Services.Settings.ATIPlatform = DeviceInfo.Hardware.OS.ToString();
            Core.Services.Settings.ATIPlatformVersion = DeviceInfo.Hardware.OperatingSystem;
            // The lambda is read each time the plugin needs an activity, so it gets whichever
            // activity was tracked last.
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);
            CrossFingerprint.SetDialogFragmentType<ATIFingerprintDialog>();
            base.OnCreate();
        }


        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
            // Errors are swallowed, so this callback never throws during an activity's teardown.
            try
            {
                clearReferences(activity);
            }
            catch
            {
                // ignored
            }
        }

        public void OnActivityPaused(Activity activity)
        {
            ApplicationOnPause = true;
            ApplicationPauseTime = System.DateTime.Now;
        }

        public void OnActivityResumed(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
            ApplicationOnPause = false;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {

        }

        public void OnActivityStarted(Activity activity)
        {
            CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityStopped(Activity activity)
        {
            clearReferences(activity);
        }

        /// <summary>
        /// Clears only when the tracked value is null, this application, or the given activity, so
        /// if B started before A stopped, B stays tracked.
        /// </summary>
        private void clearReferences(Activity activity)
        {
            if (CrossCurrentActivity.Current.Activity == null
                || CrossCurrentActivity.Current.Activity.Equals(this)
                || CrossCurrentActivity.Current.Activity.Equals(activity))
                CrossCurrentActivity.Current.Activity = null;
        }
    }
}
