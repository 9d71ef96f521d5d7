namespace Vectir.Core
{
    /// <summary>
    /// The texts, registry names and resource paths of the main window.
    /// </summary>
    internal static class StringTable
    {
        internal const string AppName = "Vectir";
        internal const string VectirVersion = "Vectir version ";
        internal const string RegKeyPath = @"Software\Vectir";
        internal const string RegAppState = "AppState";
        internal const string RegFirstInstall = "FirstInstall";
        internal const string RegFirstInstallYes = "Yes";
        internal const string RegFirstInstallNo = "No";
        internal const string VectirBasePath = "pack://application:,,,";
        internal const string ControlLibBasePath = "/Images/";
        internal const string NewlineCharacter = "\n";
        internal const string FormatLineBreak = "\n";
        internal const string StackTraceLabel = "\nStack Trace: ";
        internal const string StackTraceCutMarker = "\n";
        internal const string ErrorDetailsSeparator = "\n\n";
        internal const string ErrorReportPrompt = "\n\nPress OK to restart Vectir, Cancel to close it.";
        internal const string ErrorReportMachineInfo = "\n" + "Processors: ";
        internal const string FormatUriFeedBack = " report";
        internal const string FormatUriFormat = "debug ";
        internal const string FormatEqual = ": ";
        internal const string FormatLink = "";
        internal const string ReferenceToWindowStateFailed = "Releasing the owner of the main window failed.";
        internal const string OsInfoPrefix = "Microsoft ";
        internal const string OsInfoBasic95 = "Windows 95";
        internal const string OsInfoBasic98 = "Windows 98";
        internal const string OsInfoBasic98Se = "Windows 98 Second Edition";
        internal const string OsInfoBasicMe = "Windows Me";
        internal const string OsInfoBasicNt351 = "Windows NT 3.51";
        internal const string OsInfoBasicNt40 = "Windows NT 4.0";
        internal const string OsInfoBasicWin2K = "Windows 2000";
        internal const string OsInfoBasicWinXp = "Windows XP";
        internal const string OsInfoBasicVista = "Windows Vista";
        internal const string OsInfoBasicWin7 = "Windows 7";
        internal const string OsInfoBasicSp = " ";
        internal const string OsInfoVersion = ", processors: ";
        internal const string OsInfoProcessFile = "";
    }
}
