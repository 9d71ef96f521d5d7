using System;
using Microsoft.Office.Interop.PowerPoint;
using VectirInterface;

namespace PowerPointPlugin.Control
{
  public partial class PowerPointController
  {
    /// <summary>
    /// Obtains PowerPoint on first use and hooks its slide show and presentation events
    /// </summary>
    /// <returns>true when PowerPoint can be used</returns>
    private bool CheckPowerPoint()
    {
      if (ppApp == null)
      {
        try
        {
          ppApp = new Application();
          ppApp.SlideShowBegin += ppApp_SlideShowBegin;
          ppApp.SlideShowEnd += app_SlideShowEnd;
          ppApp.PresentationClose += ppApp_PresentationClose;
        }
        catch (Exception ex)
        {
          ppLogDelegate("PowerPoint could not be started - " + ex.Message, PluginLogCategory.Error);
          ppApp = null;
        }
      }

      return ppApp != null;
    }

    /// <summary>
    /// Shows a PowerPoint error in a message box. Apart from its callers so that they also run where WPF can't be loaded (Mono)
    /// </summary>
    private static void ShowMessage(string message)
    {
      System.Windows.MessageBox.Show(message);
    }
  }
}
