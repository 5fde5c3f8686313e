/*
 * Contract for sending one appointment request, completing with a bool result.
 */
using System.Threading.Tasks;
using PELLATRA.Core.Entities;

namespace PELLATRA.Core.Services
{
	public interface IAppointmentsService
	{
		Task<bool> RequestAppointment (AppointmentRequestDto request);
	}
}
