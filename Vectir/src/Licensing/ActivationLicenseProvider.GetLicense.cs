/*
 * The pieces of the license provider that its other parts use and no part holds: the license it
 * grants, the encoding and the machine values the machine code is hashed from, and the licensed
 * user and company.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using Vectir;

namespace Licensing
{
    internal partial class ActivationLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Grants a license while the program is licensed or in its trial, else none.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (!LicenseChecker.IsLicensed && LicenseChecker.TrialDaysLeft < 0)
            {
                return null;
            }
            return new GrantedLicense(LicenseChecker.IsLicensed ? LicenseKey : type.FullName);
        }

        internal static string LicensedUser
        {
            get { return hasUserName ? userName : ""; }
        }

        internal static string LicensedCompany
        {
            get { return hasCompanyName ? companyName : ""; }
        }

        private static Encoding GetHashEncoding()
        {
            return Encoding.Unicode;
        }

        private static string GetSourceValue1()
        {
            return Environment.MachineName;
        }

        private static string GetSourceValue2()
        {
            return Environment.UserName;
        }

        private static string GetSourceValue3()
        {
            return Environment.ProcessorCount.ToString();
        }

        private static string GetSourceValue4()
        {
            return Environment.OSVersion.VersionString;
        }

        private static string GetSourceValue5()
        {
            return Environment.SystemDirectory;
        }

        private static string GetSourceValue6()
        {
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return adapter == null ? "" : adapter.GetPhysicalAddress().ToString();
        }

        private static string GetSourceValue7()
        {
            return Environment.UserDomainName;
        }

        private static string GetSourceValue8()
        {
            return Environment.Is64BitOperatingSystem.ToString();
        }

        private static string GetSourceValue9()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Windows);
        }

        private static string GetSourceValue10()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        }

        private class GrantedLicense : License
        {
            private string licenseKey;

            public GrantedLicense(string key)
            {
                licenseKey = key;
            }

            public override string LicenseKey
            {
                get { return licenseKey; }
            }

            public override void Dispose()
            {
                licenseKey = null;
            }
        }
    }
}
