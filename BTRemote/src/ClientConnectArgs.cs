/*
 * Event arguments that describe a connecting client device: its name, address, software and MIDP
 * versions and its screen size, all fixed at construction and read-only afterwards.
 */
using System;
using System.Drawing;

namespace BTRemote
{
    public class ClientConnectArgs : EventArgs
    {
        private string devName;
        private string devAddress;
        private string swVersion;
        private string midpVersion;
        private Size screenSize;
        /// <summary>
        /// Stores each argument as given, with no checks, so null strings stay null.
        /// </summary>
        public ClientConnectArgs(string deviceName, string deviceAddress, string softwareVersion, string midpVers,Size scrnSize)
            : base()
        {
            devName = deviceName;
            devAddress = deviceAddress;
            swVersion = softwareVersion;
            screenSize = scrnSize;
            midpVersion = midpVers;
        }
        public string DeviceName
        {
            get { return devName; }
        }
        public string DeviceAddress
        {
            get { return devAddress; }
        }
        public string SoftwareVersion
        {
            get { return swVersion; }
        }
        public string MIDPVersion
        {
            get { return midpVersion; }
        }
        /// <summary>
        /// Size is a struct, so callers get a copy and cannot change the stored value.
        /// </summary>
        public Size ScreenSize
        {
            get { return screenSize; }
        }
    }
}
