// Stand-in for the licence component the program keeps and checks its licence with (namespaces
// Hosting, LicenseModel and LicenseActions). It holds the licence it is given, from a licence file,
// stored licence data or the activation server's answer, and can verify none (that takes the maker's
// key, which no stand-in holds): no licence given to it is valid, so none is ever put in force. It
// makes no key.
using System.IO;
using LicenseActions;
using LicenseModel;

namespace LicenseActions
{
    public enum LicenseAction
    {
        Valid,
        Refused
    }
}

namespace LicenseModel
{
    /// <summary>
    /// A licence as the component holds it: eXL62y0sG verifies it and tells what to do with it,
    /// eWu6ZIVBOC puts a valid licence in force.
    /// </summary>
    public interface ILicenseStateMachine
    {
        LicenseAction eXL62y0sG();

        void eWu6ZIVBOC();
    }
}

namespace Hosting
{
    public static class LicenseStorage
    {
        /// <summary>
        /// The licence last given to the component (a licence file or stored licence data).
        /// </summary>
        public static object License { get; private set; }

        /// <summary>
        /// The licence put in force, or null while the program runs unlicensed.
        /// </summary>
        public static object LicenseInForce { get; private set; }

        public static void SaveLicenseKey(string path)
        {
            SaveLicenseData(File.ReadAllBytes(path));
        }

        public static void SaveLicenseData(byte[] data)
        {
            License = new StoredLicense(data);
        }

        private class StoredLicense : ILicenseStateMachine
        {
            private readonly byte[] data;

            public StoredLicense(byte[] licenseData)
            {
                data = licenseData;
            }

            public LicenseAction eXL62y0sG()
            {
                return LicenseAction.Refused;
            }

            public void eWu6ZIVBOC()
            {
                LicenseInForce = this;
            }
        }
    }
}
