/*
 * Immutable carrier for one appointment request. The constructor copies its seven arguments into
 * get-only properties, and the appointments service receives the finished object.
 */
using System;

namespace PELLATRA.Core.Entities
{
	public class AppointmentRequestDto
	{
		public AppointmentRequestDto (string clinicName, string firstName, string lastName, DateTime dateOfBirth, string phoneNumber, string zipCode, string message)
		{
			ClinicName = clinicName;
			FirstName = firstName;
			LastName = lastName;
			DateOfBirth = dateOfBirth;
			PhoneNumber = phoneNumber;
			ZipCode = zipCode;
			Message = message;
		}

		/// <summary>
		/// None of these has a setter, so values are fixed at construction; the constructor checks
		/// none of them for null or format.
		/// </summary>
		public string ClinicName { get; }
		public string FirstName { get; }
		public string LastName { get; }
		public DateTime DateOfBirth { get; }
		public string PhoneNumber { get; }
		public string ZipCode { get; }
		public string Message { get; }
	}
}
