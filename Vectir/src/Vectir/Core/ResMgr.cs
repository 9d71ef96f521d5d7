using System.IO;
using System.Reflection;

namespace Vectir.Resource
{
    /// <summary>
    /// The program's embedded resources by name.
    /// </summary>
    public static class ResMgr
    {
        public static Stream GetStream(string name)
        {
            return Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
        }
    }
}
