/*
 * Registers AppointmentsService as the IAppointmentsService implementation when MvvmCross
 * initializes the core application.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using PELLATRA.Core.Services;

namespace PELLATRA.Core
{
	public class App : MvxApplication
	{
		public override void Initialize ()
		{
			Mvx.RegisterType<IAppointmentsService, AppointmentsService> ();
		}
	}
}
