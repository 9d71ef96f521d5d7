using System;
using System.Windows;

namespace VectirInterface
{
    /// <summary>
    /// Remote device class, containing information about the device such as name, screen size, version information, device id,
    /// and platform.
    /// </summary>
    public class RemoteDevice
    {
        /// <summary>
        /// Constructor, taking device name, screen size, vectir profile version, client os version, device id, and platform
        /// </summary>
        /// <param name="deviceName">Name of device that connected to desktop</param>
        /// <param name="portraitScreenSize">PortraitScreen size (in logical pixels) of the device</param>
        /// <param name="landscapeScreenSize">LandscapeScreen size (in logical pixels) of the device</param>
        /// <param name="vectirClientVersion">Vectir profile version that the device is running</param>
        /// <param name="clientOsVersion">Os version that the device is running</param>
        /// <param name="deviceID">ID of the device</param>
        /// <param name="platform">String representation of device platform</param>
        /// <param name="touchScreenDevice">Whether the device has a touch screen</param>
        public RemoteDevice(string deviceName, Size portraitScreenSize, Size landscapeScreenSize, Version vectirClientVersion, Version clientOsVersion, string deviceID, string platform, bool touchScreenDevice)
        {
            DeviceName = deviceName;
            ScreenSizePortrait = portraitScreenSize;
            ScreenSizeLandscape = landscapeScreenSize;
            VectirClientVersion = vectirClientVersion;
            ClientOsVersion = clientOsVersion;
            DeviceID = deviceID;
            Platform = platform;
            TouchScreenDevice = touchScreenDevice;
        }

        /// <summary>
        /// Name of device
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Device id
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// Platform of the device
        /// </summary>
        public string Platform { get; set; }

        /// <summary>
        /// Does the device have a touch screen
        /// </summary>
        public bool TouchScreenDevice { get; set; }

        /// <summary>
        /// Screen dimensions in portrait orientation of the device
        /// </summary>
        public Size ScreenSizePortrait { get; set; }

        /// <summary>
        /// Screen dimensions in landscape orientation of the device
        /// </summary>
        public Size ScreenSizeLandscape { get; set; }

        /// <summary>
        /// Version of the Vectir profile that the device is running
        /// </summary>
        public Version VectirClientVersion { get; set; }

        /// <summary>
        /// Operating system version of the device
        /// </summary>
        public Version ClientOsVersion { get; set; }
    }
}
