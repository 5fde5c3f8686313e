// Stand-in for Acr.UserDialogs (an alert is shown on standard output) and Acr.DeviceInfo (the device
// is Android, at the running system's version).
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title, string okText);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        public Task AlertAsync(string message, string title, string okText)
        {
            Console.WriteLine($"Alert: {title}\n  {message}\n  [{okText}]");
            return Task.CompletedTask;
        }
    }
}

namespace Acr.DeviceInfo
{
    public enum OperatingSystemType
    {
        Android
    }

    public class HardwareInfo
    {
        public OperatingSystemType OS => OperatingSystemType.Android;
        public string OperatingSystem => Environment.OSVersion.Version.ToString();
    }

    public static class DeviceInfo
    {
        public static HardwareInfo Hardware { get; } = new HardwareInfo();
    }
}
