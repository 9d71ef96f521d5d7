using System;
using System.IO;
using Xunit;

namespace Vectir.Program.Tests
{
    /// <summary>
    /// The program keeps its settings, log and configuration under the user's local application
    /// data; the tests point that at a folder of their own and run one after the other.
    /// </summary>
    public class ProgramData
    {
        public ProgramData()
        {
            string folder = Path.Combine(Path.GetTempPath(), "Vectir.Program.Tests");
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Environment.SetEnvironmentVariable("LOCALAPPDATA", folder);
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramData>
    {
    }
}
