/*
 * Shared base for view models: it keeps the injected messenger and dialog service for subclasses
 * and exposes an IsBusy flag that notifies bindings.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using Acr.UserDialogs;

namespace PELLATRA.Core.ViewModels
{
	public abstract class BaseViewModel : MvxViewModel
	{
		protected readonly IMvxMessenger _messenger;
		protected readonly IUserDialogs _userDialogs;

		protected BaseViewModel (IMvxMessenger messenger, IUserDialogs userDialogs)
		{
			_messenger = messenger;
			_userDialogs = userDialogs;
		}

		bool _IsBusy;
		public bool IsBusy
		{
			get { return _IsBusy; }
			// Raises the change notification on every set, even when the value is unchanged.
			set { _IsBusy = value; RaisePropertyChanged (() => IsBusy); }
		}
	}
}
