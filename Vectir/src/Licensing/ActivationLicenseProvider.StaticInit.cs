/*
 * Sets every static field of the license provider to its starting value when the type is first
 * used: lock objects, empty caches, cleared flags, sized byte buffers and empty text.
 */
#pragma warning disable
namespace Licensing
{
    internal partial class ActivationLicenseProvider : System.ComponentModel.LicenseProvider
    {
        /// <summary>
        /// Runs once, before any static member is touched.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] static ActivationLicenseProvider()
        {
            LockObject = new object();
            SyncObject = new object();
            // SortedList keeps keys in order and throws if Add meets a duplicate key.
            licenseCache = new System.Collections.SortedList();
            keyCache = new System.Collections.SortedList();
            isValidated = false;
            isLoaded = false;
            LicenseData1 = new byte[0];

            // placeholder key material
            LicenseData2 = new byte[32];
            SignatureData = new byte[16];

            LicenseKey = "";
            // Starts as null, unlike the empty strings around it.
            machineName = null;
            ProductName = "";
            ProductVersion = "";
            licenseText = "";
            isTrialExpired = false;
            trialStatus = "";
            // Each text field has a paired flag, all starting false.
            hasTrialStatus = false;
            userName = "";
            hasUserName = false;
            companyName = "";
            hasCompanyName = false;
            serialNumber = "";
            hasSerialNumber = false;
            expiryDate = "";
            hasExpiryDate = false;
            activationCode = "";
            hasActivationCode = false;
        }
    }
}
#pragma warning restore
