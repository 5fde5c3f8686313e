// The start: does Android's part (creates the application, runs the setup, opens the launcher activity)
// and a user's (opens the appointment request screen, types the form, presses Submit).
using System;
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Runtime;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using PELLATRA.Core.Services;
using PELLATRA.Core.ViewModels;
using PELLATRA.Droid;
using Plugin.CurrentActivity;

class LauncherActivity : Activity
{
}

static class Program
{
    static int Main(string[] args)
    {
        // All seven form values are positional; any other count prints the usage line and exits
        // with 2.
        if (args.Length != 7)
        {
            Console.Error.WriteLine("usage: example CLINIC FIRST_NAME LAST_NAME DATE_OF_BIRTH PHONE ZIP_CODE MESSAGE");
            return 2;
        }
        // The request made on Submit goes to this address; an unset variable leaves it null.
        Settings.ApiUrl = Environment.GetEnvironmentVariable("PELLATRA_API_URL");
        Activity screen = null;
        MainThreadLoop.Run(() =>
        {
            var app = new PELLATRAApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            Console.WriteLine($"Platform: {Settings.ATIPlatform} {Settings.ATIPlatformVersion}");
            // Setup needs the created application as its context, and its Initialize fills the
            // container that IocConstruct and Resolve use below, so it has to run first.
            new Setup(app).Initialize();
            app.StartActivity(new LauncherActivity());
            PrintCurrentActivity();

            // The view model's widest constructor is used, with each parameter resolved from the
            // container.
            var viewModel = Mvx.IocConstruct<RequestAppointmentViewModel>();
            viewModel.Init(args[0]);
            // The presenter opens a new activity for the view model, which becomes the current
            // activity and is kept as screen.
            Mvx.Resolve<IMvxViewPresenter>().Show(viewModel);
            screen = CrossCurrentActivity.Current.Activity;
            PrintCurrentActivity();

            viewModel.FirstName = args[1];
            viewModel.LastName = args[2];
            // A date that doesn't parse is skipped, leaving DateOfBirth unchanged, so
            // AllFieldsFilled then decides whether the form counts as complete.
            if (DateTime.TryParse(args[3], CultureInfo.InvariantCulture, out var dateOfBirth))
                viewModel.DateOfBirth = dateOfBirth;
            viewModel.PhoneNumber = args[4];
            viewModel.ZipCode = args[5];
            viewModel.Message = args[6];
            // Submit runs only for a complete form; the tests show that a birth date equal to
            // today counts as incomplete.
            if (viewModel.AllFieldsFilled)
                viewModel.SubmitRequest.Execute(null);
            else
                Console.WriteLine("The form is incomplete; nothing was sent.");
        });
        // Read after Run returns; true means the view model closed its screen, which the tests
        // show happens after a successful request.
        Console.WriteLine($"Screen closed: {screen.IsFinishing}");
        PrintCurrentActivity();
        return 0;
    }

    static void PrintCurrentActivity()
    {
        var activity = CrossCurrentActivity.Current.Activity;
        // An MvxActivity is named by its view model's type, any other activity by its own type,
        // and "none" is printed when no activity is in front.
        var name = activity is MvxActivity shown ? shown.ViewModel.GetType().Name : activity?.GetType().Name ?? "none";
        Console.WriteLine($"Current activity: {name}; paused: {PELLATRAApplication.ApplicationOnPause}");
    }
}
