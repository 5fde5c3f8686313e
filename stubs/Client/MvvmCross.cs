// Stand-in for MvvmCross: the view model base with change notification and Close, the command, the
// IoC container with constructor injection, the application and the Android setup, and a presenter
// that shows each view model in a new activity and finishes that activity when it closes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Android.App;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        static readonly Dictionary<Type, Func<object>> _Registrations = new Dictionary<Type, Func<object>>();

        internal static void Clear() => _Registrations.Clear();

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => _Registrations[typeof(TInterface)] = () => instance;

        public static void RegisterType<TInterface, TType>() where TType : class, TInterface
            => _Registrations[typeof(TInterface)] = () => IocConstruct(typeof(TType));

        public static T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public static T IocConstruct<T>() where T : class => (T)IocConstruct(typeof(T));

        static object Resolve(Type type)
        {
            if (!_Registrations.TryGetValue(type, out var create))
                throw new InvalidOperationException(type.FullName + " is not registered");
            return create();
        }

        /// <summary>Uses the constructor with the most parameters, each resolved from the container.</summary>
        static object IocConstruct(Type type)
        {
            var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }
}

namespace MvvmCross.Plugins.Messenger
{
    /// <summary>
    /// This interface declares no members in this stub, unlike the MvvmCross messenger, which
    /// publishes messages and manages subscriptions.
    /// </summary>
    public interface IMvxMessenger
    {
    }

    public class MvxMessengerHub : IMvxMessenger
    {
    }
}

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));

        protected void Close(MvxViewModel viewModel) => Mvx.Resolve<IMvxViewPresenter>().Close(viewModel);
    }

    public class MvxCommand : ICommand
    {
        readonly Action _Execute;

        public MvxCommand(Action execute)
        {
            _Execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _Execute();
    }

    public abstract class MvxApplication
    {
        public virtual void Initialize()
        {
        }
    }
}

namespace MvvmCross.Core.Views
{
    public interface IMvxViewPresenter
    {
        void Show(MvxViewModel viewModel);
        void Close(MvxViewModel viewModel);
    }
}

namespace MvvmCross.Droid.Views
{
    public class MvxActivity : Activity
    {
        public MvxViewModel ViewModel { get; internal set; }
    }

    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        readonly Context _ApplicationContext;
        readonly Dictionary<MvxViewModel, MvxActivity> _Shown = new Dictionary<MvxViewModel, MvxActivity>();

        public MvxAndroidViewPresenter(Context applicationContext)
        {
            _ApplicationContext = applicationContext;
        }

        public void Show(MvxViewModel viewModel)
        {
            var activity = new MvxActivity { ViewModel = viewModel };
            _Shown[viewModel] = activity;
            _ApplicationContext.StartActivity(activity);
        }

        public void Close(MvxViewModel viewModel)
        {
            if (_Shown.Remove(viewModel, out var activity))
                activity.Finish();
        }
    }
}

namespace MvvmCross.Droid.Platform
{
    public abstract class MvxAndroidSetup
    {
        readonly Context _ApplicationContext;

        protected MvxAndroidSetup(Context applicationContext)
        {
            _ApplicationContext = applicationContext;
        }

        protected abstract MvxApplication CreateApp();

        protected virtual void InitializeLastChance()
        {
        }

        public void Initialize()
        {
            Mvx.Clear();
            Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            Mvx.RegisterSingleton<IMvxViewPresenter>(new MvxAndroidViewPresenter(_ApplicationContext));
            CreateApp().Initialize();
            InitializeLastChance();
        }
    }
}
