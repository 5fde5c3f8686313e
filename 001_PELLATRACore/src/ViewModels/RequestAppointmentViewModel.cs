/*
 * Collects a patient's details and a message for one clinic and submits them as an appointment
 * request. Init takes the clinic name from navigation, and each bound property raises change
 * notification when set. SubmitRequest runs SendEmail, which builds a request from the current
 * property values, awaits the service with IsBusy set, and on success alerts the user and closes.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using PELLATRA.Core.Entities;
using PELLATRA.Core.Services;
using MvvmCross.Platform;
using Acr.UserDialogs;
using PELLATRA.Core.Resources;

namespace PELLATRA.Core.ViewModels
{
	public class RequestAppointmentViewModel : BaseViewModel
	{
		readonly IAppointmentsService _appointmentService;

		public RequestAppointmentViewModel (IMvxMessenger messenger, IAppointmentsService appointmentService) : base (messenger, null)
		{
			_appointmentService = appointmentService;
		}

		public void Init(string clinicName)
		{
			_ClinicName = clinicName;
		}

		string _FirstName;
		public string FirstName
		{
			get { return _FirstName; }
			set { _FirstName = value; RaisePropertyChanged (() => FirstName); }
		}

		string _LastName;
		public string LastName
		{
			get { return _LastName; }
			set { _LastName = value; RaisePropertyChanged (() => LastName); }
		}

		/// <summary>
		/// Starts at today, which AllFieldsFilled treats as not yet entered.
		/// </summary>
		DateTime _DateOfBirth = DateTime.Today;
		public DateTime DateOfBirth
		{
			get { return _DateOfBirth; }
			set { _DateOfBirth = value; RaisePropertyChanged (() => DateOfBirth); }
		}

		string _PhoneNumber;
		public string PhoneNumber
		{
			get { return _PhoneNumber; }
			set { _PhoneNumber = value; RaisePropertyChanged (() => PhoneNumber); }
		}

		string _ZipCode;
		public string ZipCode
		{
			get { return _ZipCode; }
			set { _ZipCode = value; RaisePropertyChanged (() => ZipCode); }
		}

		string _ClinicName;
		public string ClinicName
		{
			get { return _ClinicName; }
			set { _ClinicName = value; RaisePropertyChanged (() => ClinicName); }
		}

		string _Message;
		public string Message
		{
			get { return _Message; }
			set { _Message = value; RaisePropertyChanged (() => Message); }
		}

		public bool AllFieldsFilled
		{
			get
			{
				// ClinicName is not checked here, and a date of birth equal to today counts as
				// unfilled.
				return !string.IsNullOrEmpty(FirstName) && 
					!string.IsNullOrEmpty(LastName) &&
					DateOfBirth != DateTime.Today &&
					!string.IsNullOrEmpty(PhoneNumber) &&
					!string.IsNullOrEmpty(ZipCode) &&
					!string.IsNullOrEmpty(Message);
			}
		}

		ICommand _SubmitRequest;
		public ICommand SubmitRequest
		{
			get
			{
				// Created on first access and cached, so bindings always get the same command
				// instance.
				return _SubmitRequest ?? (_SubmitRequest = new MvxCommand(() => SendEmail()));
			}
		}

		/// <summary>
		/// Async void lets the command call it without awaiting; the command does not see the
		/// result.
		/// </summary>
		public async void SendEmail()
		{
			IsBusy = true;

			var request = new AppointmentRequestDto(ClinicName, FirstName, LastName, DateOfBirth, PhoneNumber, ZipCode, Message);
			var success = await _appointmentService.RequestAppointment(request);

			// Cleared before the alert; on failure nothing is shown and the view stays open.
			IsBusy = false;

			if (success)
			{
				await Mvx.Resolve<IUserDialogs>().AlertAsync (Strings.RequestAppointmentSuccessMessage, Strings.RequestAppointmentSuccessTitle, Strings.Ok);
				// Runs only after the alert is dismissed, because AlertAsync is awaited.
				Close(this);
			}
		}
	}
}
