// Stand-in for Plugin.CurrentActivity (keeps the current activity) and Plugin.Fingerprint (keeps the
// resolver that gives the activity a prompt attaches to, and the dialog type a prompt is shown in).
using System;
using Android.App;

namespace Plugin.CurrentActivity
{
    public class CurrentActivity
    {
        public Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        public static CurrentActivity Current { get; } = new CurrentActivity();
    }
}

namespace Plugin.Fingerprint
{
    public class FingerprintDialogFragment
    {
    }

    public static class CrossFingerprint
    {
        public static Func<Activity> CurrentActivityResolver { get; private set; }
        public static Type DialogFragmentType { get; private set; }

        public static void SetCurrentActivityResolver(Func<Activity> resolver) => CurrentActivityResolver = resolver;

        public static void SetDialogFragmentType<T>() where T : FingerprintDialogFragment => DialogFragmentType = typeof(T);
    }
}
