/*
 * Tests the application's startup and lifecycle tracking. After OnCreate, the app records the
 * platform name and OS version in Settings and keeps CrossCurrentActivity on the most recently
 * started activity that is still open. When the last activity finishes, it marks the app paused
 * with a timestamp, and it points the fingerprint plugin at the app's dialog type and at the
 * current activity. Each test builds a fresh application through Create.
 */
using System;
using Android.App;
using Android.Runtime;
using PELLATRA.Core.Services;
using PELLATRA.Droid;
using PELLATRA.Droid.Dialogs;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Xunit;

namespace PELLATRA.Tests
{
    public class PELLATRAApplicationTests
    {
        static PELLATRAApplication Create()
        {
            // The application is built without a native handle; OnCreate runs before any activity
            // starts, since the tests expect it to hook the app up to activity changes.
            var app = new PELLATRAApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            return app;
        }

        [Fact]
        public void RecordsThePlatformAndTracksTheActivityInFront()
        {
            var app = Create();
            Assert.Equal("Android", Settings.ATIPlatform);
            Assert.Equal(Environment.OSVersion.Version.ToString(), Settings.ATIPlatformVersion);

            var first = new Activity();
            var second = new Activity();
            app.StartActivity(first);
            app.StartActivity(second);
            Assert.Same(second, CrossCurrentActivity.Current.Activity);

            second.Finish();
            // Finishing the front activity falls back to the one started before it, not to null.
            Assert.Same(first, CrossCurrentActivity.Current.Activity);
        }

        [Fact]
        public void LeavingTheLastActivityPausesTheAppAndClearsTheCurrentActivity()
        {
            var app = Create();
            var activity = new Activity();
            app.StartActivity(activity);
            var before = DateTime.Now;

            activity.Finish();
            Assert.Null(CrossCurrentActivity.Current.Activity);
            Assert.True(PELLATRAApplication.ApplicationOnPause);
            // The pause time has to fall between a timestamp taken before Finish and one taken
            // after it, which ties it to this call.
            Assert.InRange(PELLATRAApplication.ApplicationPauseTime, before, DateTime.Now);

            app.StartActivity(new Activity());
            Assert.False(PELLATRAApplication.ApplicationOnPause);
        }

        [Fact]
        public void FingerprintPromptsUseTheAppDialogAndTheActivityCurrentAtPromptTime()
        {
            var app = Create();
            Assert.Equal(typeof(ATIFingerprintDialog), CrossFingerprint.DialogFragmentType);

            var first = new Activity();
            app.StartActivity(first);
            // The resolver is called again at each prompt, so it follows later activity changes
            // instead of keeping the first activity.
            Assert.Same(first, CrossFingerprint.CurrentActivityResolver());
            var second = new Activity();
            app.StartActivity(second);
            Assert.Same(second, CrossFingerprint.CurrentActivityResolver());
        }

        [Fact]
        public void NoCallbackReachesTheAppAfterOnTerminate()
        {
            var app = Create();
            app.OnTerminate();
            // Cleared by hand, so a non-null value after the next start could only come from a
            // hookup still active after OnTerminate.
            CrossCurrentActivity.Current.Activity = null;

            app.StartActivity(new Activity());
            Assert.Null(CrossCurrentActivity.Current.Activity);
        }
    }
}
