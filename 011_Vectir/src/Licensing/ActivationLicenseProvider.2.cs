#pragma warning disable
namespace Licensing
{
    internal partial class ActivationLicenseProvider : System.ComponentModel.LicenseProvider
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] static ActivationLicenseProvider()
        {
            s_SyncRoot = new object();
            s_StateLock = new object();
            s_ContextCache = new System.Collections.SortedList();
            s_LicenseCache = new System.Collections.SortedList();
            s_Flag1 = false;
            s_Flag2 = false;
            s_EmptyBytes = new byte[0];

            // placeholder key material
            s_LongKeyBytes = new byte[32];
            s_ShortKeyBytes = new byte[16];

            s_Text1 = "";
            s_Value = null;
            s_Text2 = "";
            s_Text3 = "";
            s_Text4 = "";
            s_Flag3 = false;
            s_Text5 = "";
            s_Flag4 = false;
            s_Text6 = "";
            s_Flag5 = false;
            s_Text7 = "";
            s_Flag6 = false;
            s_Text8 = "";
            s_Flag7 = false;
            s_Text9 = "";
            s_Flag8 = false;
            s_Text10 = "";
            s_Flag9 = false;
        }
    }
}
#pragma warning restore
