// Stand-in for the PowerPoint and Office enumerations (Microsoft.Office.Interop.PowerPoint, Microsoft.Office.Core)
// with the values the PowerPoint plug-in uses.
namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSlideShowState
    {
        ppSlideShowRunning = 1,
        ppSlideShowBlackScreen = 3,
        ppSlideShowWhiteScreen = 4,
        ppSlideShowDone = 5
    }

    public enum PpSlideShowPointerType
    {
        ppSlideShowPointerArrow = 1,
        ppSlideShowPointerPen = 2,
        ppSlideShowPointerAlwaysHidden = 3
    }

    public enum PpWindowState
    {
        ppWindowNormal = 1,
        ppWindowMaximized = 3
    }
}

namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1
    }
}
