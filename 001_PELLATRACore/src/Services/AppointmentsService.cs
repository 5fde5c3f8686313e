using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using PELLATRA.Core.Entities;

namespace PELLATRA.Core.Services
{
	public class AppointmentsService : IAppointmentsService
	{
		static readonly HttpClient _client = new HttpClient ();

		/// <summary>
		/// Posts the request to the backend; false on an error status or when the backend can't be
		/// reached, since the caller is async void and must not throw.
		/// </summary>
		public async Task<bool> RequestAppointment (AppointmentRequestDto request)
		{
			try
			{
				var response = await _client.PostAsJsonAsync (new Uri (Settings.ApiUrl.TrimEnd ('/') + "/appointments"), request);
				return response.IsSuccessStatusCode;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
