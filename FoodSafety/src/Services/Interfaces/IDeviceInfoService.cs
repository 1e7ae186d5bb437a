using Plugin.Media.Abstractions;

namespace FoodSafety.Services.Interfaces
{
    /// <summary>
    /// Facts about the device, given by the platform.
    /// </summary>
    public interface IDeviceInfoService
    {
        string ApplicationVersion();
        string OSVersion();
        string BuildNumber();
        string GetNetworkType();
        string GetTimeZone();
        /// <summary>
        /// The bytes of a photo taken with the camera, or null.
        /// </summary>
        byte[] GetFileStream(MediaFile mediaFile);
    }
}
