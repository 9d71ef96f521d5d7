/*
 * Immutable holder for three firmware strings (protocol version, firmware version and date), set
 * once by the constructor and exposed through get-only properties.
 */
namespace USBUIRT.Control
{
    public class DeviceInfo
    {
        private string fwProtocol;
        private string fwVersion;
        private string fwDate;

        /// <summary>
        /// Stores the strings as given. Null or empty values are not checked and pass straight
        /// through to readers such as the dialog's device info labels.
        /// </summary>
        public DeviceInfo(string protocolVersion, string firmwareVersion, string date)
        {
            fwProtocol = protocolVersion;
            fwVersion = firmwareVersion;
            fwDate = date;
        }

        public string FWProtocol
        {
            get
            {
                return fwProtocol;
            }
        }

        public string FWVersion
        {
            get
            {
                return fwVersion;
            }
        }

        public string FWDate
        {
            get
            {
                return fwDate;
            }
        }
    }
}
