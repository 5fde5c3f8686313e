// Stand-in for Xamarin.Android's Android.* types that PELLATRA uses, because no Android runtime runs here:
// the application with its activity lifecycle callbacks, activities started and finished in Android's
// order, and a main-thread loop standing in for Android's main looper.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Runtime;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    /// <summary>
    /// The main thread: runs the posted work in order until the started work and every async void
    /// operation begun on it have finished.
    /// </summary>
    public sealed class MainThreadLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();
        int _Operations;

        public static void Run(Action start)
        {
            var previous = Current;
            var loop = new MainThreadLoop();
            SetSynchronizationContext(loop);
            try
            {
                loop._Queue.Add(start);
                while (loop._Queue.Count > 0 || loop._Operations > 0)
                    loop._Queue.Take()();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        public override void Post(SendOrPostCallback d, object state) => _Queue.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref _Operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _Operations);
    }
}

namespace Android.Content
{
    public abstract class Context
    {
        public abstract void StartActivity(Activity activity);
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    public class Activity
    {
        public Application Application { get; internal set; }
        public bool IsFinishing { get; private set; }

        public void Finish()
        {
            IsFinishing = true;
            Application.Finish(this);
        }
    }

    public class Application : Android.Content.Context
    {
        readonly List<IActivityLifecycleCallbacks> _Callbacks = new List<IActivityLifecycleCallbacks>();
        readonly List<Activity> _Activities = new List<Activity>();

        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _Callbacks.Add(callback);

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) => _Callbacks.Remove(callback);

        /// <summary>The activity in front pauses, the new one is created, started and resumed, then the old one stops.</summary>
        public override void StartActivity(Activity activity)
        {
            var previous = _Activities.LastOrDefault();
            activity.Application = this;
            _Activities.Add(activity);
            if (previous != null)
                Dispatch(c => c.OnActivityPaused(previous));
            Dispatch(c => c.OnActivityCreated(activity, null));
            Dispatch(c => c.OnActivityStarted(activity));
            Dispatch(c => c.OnActivityResumed(activity));
            if (previous != null)
                Dispatch(c => c.OnActivityStopped(previous));
        }

        /// <summary>The finishing activity pauses, the one below starts and resumes, then the finishing one stops and is destroyed.</summary>
        internal void Finish(Activity activity)
        {
            _Activities.Remove(activity);
            var below = _Activities.LastOrDefault();
            Dispatch(c => c.OnActivityPaused(activity));
            if (below != null)
            {
                Dispatch(c => c.OnActivityStarted(below));
                Dispatch(c => c.OnActivityResumed(below));
            }
            Dispatch(c => c.OnActivityStopped(activity));
            Dispatch(c => c.OnActivityDestroyed(activity));
        }

        void Dispatch(Action<IActivityLifecycleCallbacks> step)
        {
            foreach (var callback in _Callbacks.ToArray())
                step(callback);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Android.OS.Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Android.OS.Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }
}
