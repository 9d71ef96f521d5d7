using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Vectir.VersionCheck;

namespace Vectir.ConfigTreeView
{
    [Serializable()]
    public class DatabaseAssemblyInfo
    {
        private Version vectirAsVersion;
        private Version iVectirAsVersion;
        private Version rDesAsVersion;
        private Version core3AsVersion;
        private Vectir.VersionCheck.ReleaseType releaseType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DatabaseAssemblyInfo()
        {
            Assembly assembly = typeof(VectirInterface.IVectir).Assembly;
            if (assembly != null)
            {
                iVectirAsVersion = assembly.GetName().Version;
            }
            assembly = Assembly.GetExecutingAssembly();
            if (assembly != null)
            {
                this.vectirAsVersion = assembly.GetName().Version;
            }
            assembly = typeof(MainWindow).Assembly;
            if (assembly != null)
            {
                rDesAsVersion = assembly.GetName().Version;
            }
            assembly = typeof(Vectir.Plugins.PluginManager).Assembly;
            if (assembly != null)
            {
                core3AsVersion = assembly.GetName().Version;
            }
            releaseType = MainWindow.GetReleaseType();
        }
        [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
        public Version VectirAsVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.vectirAsVersion;
            }
        }
        [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
        public Version IVectirAsVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.iVectirAsVersion;
            }
        }
        [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
        public Version RDesAsVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.rDesAsVersion;
            }
        }
        [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
        public Version Core3AsVersion
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.core3AsVersion;
            }
        }
        [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
        public Vectir.VersionCheck.ReleaseType ReleaseType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.releaseType;
            }
        }
    }
}
