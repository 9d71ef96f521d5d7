// Stand-in for Localization.EmbeddedBlockVerifier, the runtime of the tool that hid the program's
// strings and checks that its code was not altered (PLAN decision 3). It decodes nothing: a hidden
// string is a neutral token made from its number alone, so keys and file names stay distinct, and
// the integrity check answers that nothing was altered.
namespace Localization
{
    public static class EmbeddedBlockVerifier
    {
        public static string GetString(int n)
        {
            return "eb" + n;
        }

        public static string ebbNqkhUT(int n)
        {
            return GetString(n);
        }

        public static bool VerifyEmbeddedBlock(int n)
        {
            return true;
        }
    }
}

namespace Startup
{
    /// <summary>
    /// Stand-in for the start-up of the same runtime: it readies the string table stand-in.
    /// </summary>
    public static class Bootstrapper
    {
        public static void Initialize()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Localization.EmbeddedBlockVerifier).TypeHandle);
        }
    }
}
