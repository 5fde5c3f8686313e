// Stand-in for the practice's backend: takes each appointment request, writes it to standard output as
// the e-mail the clinic would receive, and keeps it.
using System;
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using PELLATRA.Core.Entities;

namespace PELLATRA.Backend
{
    public static class Program
    {
        public static readonly ConcurrentQueue<AppointmentRequestDto> Requests = new ConcurrentQueue<AppointmentRequestDto>();

        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var app = WebApplication.Create(args);
            app.MapPost("/appointments", (AppointmentRequestDto request) =>
            {
                Console.WriteLine($"To: {request.ClinicName}\nSubject: Appointment request\n\n" +
                    $"Name: {request.FirstName} {request.LastName}\nDate of birth: {request.DateOfBirth:yyyy-MM-dd}\n" +
                    $"Phone: {request.PhoneNumber}\nZIP code: {request.ZipCode}\nMessage: {request.Message}\n");
                Requests.Enqueue(request);
                return Results.Ok();
            });
            return app;
        }
    }
}
