/*
 * Android startup for the app: CreateApp hands MvvmCross the core App, whose Initialize registers
 * the core services, and InitializeLastChance adds the dialog service.
 */
using Acr.UserDialogs;
using Android.Content;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;

namespace PELLATRA.Droid
{
    public class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext) : base(applicationContext)
        {
        }

        protected override MvxApplication CreateApp()
        {
            return new Core.App();
        }

        protected override void InitializeLastChance()
        {
            // View models built later through the container, such as with IocConstruct, get this
            // single UserDialogs instance.
            Mvx.RegisterSingleton<IUserDialogs>(UserDialogs.Instance);
            base.InitializeLastChance();
        }
    }
}
