using System;

namespace VectirInterface
{
    /// <summary>
    /// Remote device event args
    /// </summary>
    public class RemoteDeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor taking remote device and event type
        /// </summary>
        /// <param name="remoteDevice">Remote device</param>
        /// <param name="remoteDeviceEventType">Remote device event type</param>
        public RemoteDeviceEventArgs(RemoteDevice remoteDevice, RemoteDeviceEventType remoteDeviceEventType)
        {
            this.RemoteDevice = remoteDevice;
            this.RemoteDeviceEventType = remoteDeviceEventType;
        }

        /// <summary>
        /// Constructor taking remote device and event type, plus active profile ID
        /// </summary>
        /// <param name="remoteDevice">Remote device</param>
        /// <param name="remoteDeviceEventType">Remote device event type</param>
        /// <param name="activeProfileID">Active profile ID</param>
        public RemoteDeviceEventArgs(RemoteDevice remoteDevice, RemoteDeviceEventType remoteDeviceEventType, string activeProfileID)
        {
            this.RemoteDevice = remoteDevice;
            this.RemoteDeviceEventType = remoteDeviceEventType;
            this.ActiveProfileID = activeProfileID;
        }

        /// <summary>
        /// Remote device connect to Vectir
        /// </summary>
        public RemoteDevice RemoteDevice { get; private set; }

        /// <summary>
        /// Type of reason why remote device event was triggered i.e DeviceConnected DeviceDisconnected etc
        /// </summary>
        public RemoteDeviceEventType RemoteDeviceEventType { get; private set; }

        /// <summary>
        /// ID of the currently active remote profile
        /// </summary>
        public string ActiveProfileID { get; private set; }

    }
}
