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
        /// <summary>Starts the app as the example does, fills the form on the request screen and presses Submit.</summary>
        static (RequestAppointmentViewModel viewModel, Activity screen, string shown) Submit(string apiUrl)
        {
            Settings.ApiUrl = apiUrl;
            var output = new StringWriter();
            var console = Console.Out;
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
                    app.StartActivity(new Activity());
                    viewModel = Mvx.IocConstruct<RequestAppointmentViewModel>();
                    viewModel.Init("Downtown Clinic");
                    Mvx.Resolve<IMvxViewPresenter>().Show(viewModel);
                    screen = CrossCurrentActivity.Current.Activity;
                    Fill(viewModel);
                    viewModel.SubmitRequest.Execute(null);
                });
            }
            finally
            {
                Console.SetOut(console);
            }
            return (viewModel, screen, output.ToString());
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

        static async Task<string> StartBackend(Func<string, Task> use)
        {
            var backend = Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await backend.StartAsync();
            var url = backend.Urls.First();
            try
            {
                await use(url);
            }
            finally
            {
                await backend.StopAsync();
            }
            return url;
        }

        [Fact]
        public async Task SubmittedRequestReachesTheBackendAndClosesTheScreen()
        {
            Program.Requests.Clear();
            var result = default((RequestAppointmentViewModel viewModel, Activity screen, string shown));
            await StartBackend(url => Task.Run(() => result = Submit(url)));

            var request = Assert.Single(Program.Requests);
            Assert.Equal(("Downtown Clinic", "Jane", "Doe", new DateTime(1980, 4, 2), "555-0100", "12345", "Checkup, please"),
                (request.ClinicName, request.FirstName, request.LastName, request.DateOfBirth, request.PhoneNumber, request.ZipCode, request.Message));
            Assert.Contains("Alert: Request sent\n  Thank you. The clinic has received your appointment request and will contact you soon.\n  [OK]", result.shown);
            Assert.True(result.screen.IsFinishing);
        }

        [Fact]
        public async Task FailedRequestShowsNothingAndKeepsTheScreenOpen()
        {
            var url = await StartBackend(url => Task.Run(() => AssertFailed(Submit(url + "missing/"))));
            AssertFailed(Submit(url));
        }

        static void AssertFailed((RequestAppointmentViewModel viewModel, Activity screen, string shown) result)
        {
            Assert.DoesNotContain("Alert:", result.shown);
            Assert.False(result.screen.IsFinishing);
            Assert.False(result.viewModel.IsBusy);
            Assert.Equal("Jane", result.viewModel.FirstName);
        }

        [Fact]
        public void AllFieldsFilledNeedsEveryFieldAndABirthDateOtherThanToday()
        {
            var viewModel = new RequestAppointmentViewModel(null, null);
            Fill(viewModel);
            Assert.True(viewModel.AllFieldsFilled);

            viewModel.Message = "";
            Assert.False(viewModel.AllFieldsFilled);

            Fill(viewModel);
            viewModel.DateOfBirth = DateTime.Today;
            Assert.False(viewModel.AllFieldsFilled);
        }
    }
}
