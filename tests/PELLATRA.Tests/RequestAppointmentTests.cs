/*
 * End-to-end tests of the appointment request. Each run starts the backend on a free loopback
 * port, boots the app as the example does, fills the form and presses Submit. It then checks what
 * reached the backend, which alert text was written to the console and whether the request screen
 * was finished. The failure test covers both an error status and an address with nothing
 * listening, and expects no alert, an open screen, IsBusy back at false and the form values kept.
 * A last test checks AllFieldsFilled on a bare view model.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using PELLATRA.Backend;
using PELLATRA.Core.Services;
using PELLATRA.Core.ViewModels;
using PELLATRA.Droid;
using Plugin.CurrentActivity;
using Xunit;

// The stand-ins keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELLATRA.Tests
{
    public class RequestAppointmentTests
    {
        /// <summary>
        /// What one run leaves behind: the view model, the request screen and the captured console
        /// text.
        /// </summary>
        record Submitted(RequestAppointmentViewModel ViewModel, Activity Screen, string Shown);

        /// <summary>Starts the app as the example does, fills the form on the request screen and presses Submit.</summary>
        static Submitted Submit(string apiUrl)
        {
            // Set before startup so the request made on Submit goes to the given address.
            Settings.ApiUrl = apiUrl;
            var output = new StringWriter();
            var console = Console.Out;
            // Console output is captured so dialog text can be asserted; the finally block
            // restores the original writer even if the run throws.
            Console.SetOut(output);
            RequestAppointmentViewModel viewModel = null;
            Activity screen = null;
            try
            {
                MainThreadLoop.Run(() =>
                {
                    var app = new PELLATRAApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
                    app.OnCreate();
                    new Setup(app).Initialize();
                    // A plain first activity is started so the request screen opens on top of it,
                    // as the launcher does in the example.
                    app.StartActivity(new Activity());
                    viewModel = Mvx.IocConstruct<RequestAppointmentViewModel>();
                    viewModel.Init("Downtown Clinic");
                    Mvx.Resolve<IMvxViewPresenter>().Show(viewModel);
                    // Captured right after Show, while the request screen is current, so the
                    // assertions can still inspect it after it finishes.
                    screen = CrossCurrentActivity.Current.Activity;
                    Fill(viewModel);
                    viewModel.SubmitRequest.Execute(null);
                });
            }
            finally
            {
                Console.SetOut(console);
            }
            return new Submitted(viewModel, screen, output.ToString());
        }

        static void Fill(RequestAppointmentViewModel viewModel)
        {
            viewModel.FirstName = "Jane";
            viewModel.LastName = "Doe";
            viewModel.DateOfBirth = new DateTime(1980, 4, 2);
            viewModel.PhoneNumber = "555-0100";
            viewModel.ZipCode = "12345";
            viewModel.Message = "Checkup, please";
        }

        /// <summary>Runs <paramref name="use"/> against the backend stand-in on a free loopback port; returns its address.</summary>
        static async Task<string> WithBackend(Action<string> use)
        {
            // Port 0 lets the system choose a free port; the actual address is read from Urls
            // after StartAsync.
            var backend = Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await backend.StartAsync();
            var url = backend.Urls.First();
            try
            {
                use(url);
            }
            finally
            {
                await backend.StopAsync();
            }
            // Returned after the backend has stopped, so the failure test can reuse the address to
            // reach a port where nothing listens.
            return url;
        }

        [Fact]
        public async Task SubmittedRequestReachesTheBackendAndClosesTheScreen()
        {
            // Requests is static and outlives a single test, so it is emptied first; otherwise
            // Assert.Single would also count requests from earlier runs.
            Program.Requests.Clear();
            Submitted submitted = null;
            await WithBackend(url => submitted = Submit(url));

            var request = Assert.Single(Program.Requests);
            Assert.Equal(("Downtown Clinic", "Jane", "Doe", new DateTime(1980, 4, 2), "555-0100", "12345", "Checkup, please"),
                (request.ClinicName, request.FirstName, request.LastName, request.DateOfBirth, request.PhoneNumber, request.ZipCode, request.Message));
            // The alert's title, text and button are matched in the captured console output.
            Assert.Contains("Alert: Request sent\n  Thank you. The clinic has received your appointment request and will contact you soon.\n  [OK]", submitted.Shown);
            Assert.True(submitted.Screen.IsFinishing);
        }

        [Fact]
        public async Task FailedRequestShowsNothingAndKeepsTheScreenOpen()
        {
            // An error status (the path of the backend's address is kept), then a backend that can't be reached.
            var url = await WithBackend(url => AssertFailed(Submit(url + "/missing")));
            AssertFailed(Submit(url));
        }

        static void AssertFailed(Submitted submitted)
        {
            Assert.DoesNotContain("Alert:", submitted.Shown);
            Assert.False(submitted.Screen.IsFinishing);
            // The busy flag has to be reset even when the request fails.
            Assert.False(submitted.ViewModel.IsBusy);
            Assert.Equal("Jane", submitted.ViewModel.FirstName);
        }

        [Fact]
        public void AllFieldsFilledNeedsEveryFieldAndABirthDateOtherThanToday()
        {
            // The check runs without the app or the container; both services are passed as null.
            var viewModel = new RequestAppointmentViewModel(null, null);
            Fill(viewModel);
            Assert.True(viewModel.AllFieldsFilled);

            viewModel.Message = "";
            Assert.False(viewModel.AllFieldsFilled);

            Fill(viewModel);
            // A birth date of DateTime.Today makes the form incomplete even when every text field
            // is set.
            viewModel.DateOfBirth = DateTime.Today;
            Assert.False(viewModel.AllFieldsFilled);
        }
    }
}
