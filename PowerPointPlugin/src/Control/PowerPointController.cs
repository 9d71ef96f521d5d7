/*
 * Drives a running PowerPoint instance through its interop objects and reports slide state to the
 * host through a logger, a plugin-event callback and a data-source callback. RunStandardCommand
 * and LoadPresentation cache the active Presentation, SlideShowWindow and SlideShowView in fields,
 * then call the Update methods. Each Update method reads those fields, works out one value and
 * pushes it as a DataSourceEventArgs. RefreshDataSource lets the host ask for any single value
 * again. The slide-show-end and presentation-close handlers drop the cached objects, so the next
 * command picks up or starts a fresh show.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using Vectir.ControlLib.Utility;
using VectirInterface;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using Graphics = Vectir.ControlLib.Utility.Graphics;
using System.IO;
using PowerPointPlugin.Commands;
using PowerPointPlugin.Events;
using PowerPointPlugin.DataSinkSource;

namespace PowerPointPlugin.Control
{
  public partial class PowerPointController
  {
    public delegate void PPLogDelegate(string mssg, PluginLogCategory category);
    public delegate void PowerPointEventDelegate(PluginEventArgs eventArgs);
    public delegate void PowerPointDataEventDelegate(DataSourceEventArgs eventArgs);

    private PowerPointController.PPLogDelegate ppLogDelegate = null;
    private PowerPointController.PowerPointEventDelegate ppEventDelegate = null;
    private PowerPointController.PowerPointDataEventDelegate ppDataEventDelegate = null;
    private Application ppApp = null;
    private Presentation ppPres = null;
    private SlideShowWindow ssWindow = null;
    private SlideShowView ssView = null;
    /// <summary>
    /// Remembers the last pen or arrow choice so SHOW_HIDE_POINTER can bring it back after hiding;
    /// it starts as the arrow.
    /// </summary>
    private PpSlideShowPointerType lastPointer = PpSlideShowPointerType.ppSlideShowPointerArrow;

    /// <summary>
    /// Slide titles in slide order, so a name's position plus one is its 1-based PowerPoint slide
    /// index, which LoadSlide relies on. The field itself is passed to the data callback.
    /// </summary>
    private List<string> slideNames = new List<string>();
    /// <summary>
    /// File names without their directory, kept from the last scan that found the configured
    /// folder.
    /// </summary>
    private List<string> ppFileNames = new List<string>();
    private GetSettingDelegate getSettingDelegate;

    /// <summary>
    /// Thumbnail shared by GetSlideImage, ClearSlideImage and UpdateSlideImageDataSource; null
    /// means the next publish uses a blank 280x200 bitmap.
    /// </summary>
    private Image slideImage = null;

    /// <summary>
    /// All four delegates are called without null checks, so each must be non-null; UpdateFileNames
    /// already calls the data and setting callbacks here.
    /// </summary>
    public PowerPointController(PowerPointController.PPLogDelegate logDlgt,
                                PowerPointController.PowerPointEventDelegate ppEventDlgt,
                                PowerPointController.PowerPointDataEventDelegate ppDataEventDlgt,
                                GetSettingDelegate getSettingDlgt)
    {
      ppLogDelegate = logDlgt;
      ppEventDelegate = ppEventDlgt;
      ppDataEventDelegate = ppDataEventDlgt;
      getSettingDelegate = getSettingDlgt;

      UpdateFileNames();
    }

    /// <summary>
    /// Syncs the cached presentation, starts or activates a show if needed, runs the command, and
    /// then republishes the slide values. It returns false only when CheckPowerPoint fails or the
    /// ID has no case. If no presentation or view is available, the switch is skipped and true is
    /// still returned. Exceptions thrown inside the switch are not caught here.
    /// </summary>
    public bool RunStandardCommand(int commandID)
    {
      bool blnSuccess = true;

      if (CheckPowerPoint() == true)
      {
        try
        {
          bool blnUpdateNames = false;


          // A change of active presentation is found by comparing object references, and then the
          // slide-name list is rebuilt.
          if (ppApp.Presentations.Count > 0)
          {
            if (ppPres == null) blnUpdateNames = true;
            else if (ppPres != ppApp.ActivePresentation) blnUpdateNames = true;

            ppPres = ppApp.ActivePresentation;
          }
          else
            ppPres = null;


          // An empty list is also rebuilt, so names appear after a show ends and clears them.
          if (blnUpdateNames == true || slideNames.Count == 0)
            UpdateSlideNames();
        }
        catch (Exception ex)
        {
          ppLogDelegate("PowerPoint exception 1 - " + ex.Message, PluginLogCategory.Error);
        }

        if (ppPres != null)
        {
          // Any command on an open presentation without a cached window first starts its slide
          // show, and an existing window that is not active is brought forward.
          if (ssWindow == null)
            ssWindow = ppPres.SlideShowSettings.Run();
          else if (ssWindow.Active == MsoTriState.msoFalse)
            ssWindow.Activate();

          if (ssView == null && ssWindow != null)
            ssView = ssWindow.View;

          if (ssView != null && ssWindow != null)
          {

            switch (commandID)
            {
              // Runs the show again and replaces the cached window and view with the new ones.
              case CommandID.RUN_SLIDE_SHOW:
                ssWindow = ppPres.SlideShowSettings.Run();
                ssView = ssWindow.View;
                break;
              case CommandID.EXIT_SLIDE_SHOW:
                ssView.Exit();
                break;
              case CommandID.NEXT_SLIDE:
                // Once the show has passed its last slide, a further Next closes the presentation
                // instead of advancing.
                if (ssView.State == PpSlideShowState.ppSlideShowDone)
                  ppPres.Close();
                else
                  ssView.Next();
                break;
              case CommandID.PREVIOUS_SLIDE:
                ssView.Previous();
                break;
              case CommandID.FIRST_SLIDE:
                ssView.First();
                break;
              case CommandID.LAST_SLIDE:
                ssView.Last();
                break;
              case CommandID.TOGGLE_FULL_SCREEN:
                // Any state other than normal, including minimized, goes back to normal.
                if (ppApp.ActiveWindow.WindowState == PpWindowState.ppWindowNormal)
                  ppApp.ActiveWindow.WindowState = PpWindowState.ppWindowMaximized;
                else
                  ppApp.ActiveWindow.WindowState = PpWindowState.ppWindowNormal;
                break;
              case CommandID.TOGGLE_BLACK_SCREEN:
                // Going from white screen to black goes straight to black; only the black state
                // returns to running.
                if (ssView.State == PpSlideShowState.ppSlideShowBlackScreen)
                  ssView.State = PpSlideShowState.ppSlideShowRunning;
                else
                  ssView.State = PpSlideShowState.ppSlideShowBlackScreen;
                break;
              case CommandID.TOGGLE_WHITE_SCREEN:
                if (ssView.State == PpSlideShowState.ppSlideShowWhiteScreen)
                  ssView.State = PpSlideShowState.ppSlideShowRunning;
                else
                  ssView.State = PpSlideShowState.ppSlideShowWhiteScreen;
                break;
              case CommandID.ZOOM_IN:
                // Steps by 10 up to 400: a zoom of 390 becomes 400, while 395 stays as it is.
                if (ppApp.ActiveWindow.View.Zoom <= 390)
                  ppApp.ActiveWindow.View.Zoom = ppApp.ActiveWindow.View.Zoom + 10;
                break;
              case CommandID.ZOOM_OUT:
                // Steps by 10 down to at least 10: 20 becomes 10, while 15 stays as it is.
                if (ppApp.ActiveWindow.View.Zoom >= 20)
                  ppApp.ActiveWindow.View.Zoom = ppApp.ActiveWindow.View.Zoom - 10;
                break;
              case CommandID.SHOW_PEN_POINTER:
                ssView.PointerType = PpSlideShowPointerType.ppSlideShowPointerPen;
                // Reads the value back after setting it, so lastPointer holds what PowerPoint
                // actually applied.
                lastPointer = ssView.PointerType;
                break;
              case CommandID.SHOW_ARROW_POINTER:
                ssView.PointerType = PpSlideShowPointerType.ppSlideShowPointerArrow;
                lastPointer = ssView.PointerType;
                break;
              case CommandID.SHOW_HIDE_POINTER:
                // When hidden, restores the remembered pen or arrow; from any other pointer type,
                // it hides.
                if (ssView.PointerType == PpSlideShowPointerType.ppSlideShowPointerAlwaysHidden)
                  ssView.PointerType = lastPointer;
                else
                  ssView.PointerType = PpSlideShowPointerType.ppSlideShowPointerAlwaysHidden;
                break;
              default:
                blnSuccess = false;
                break;
            }

          }

        }

        // Runs whenever CheckPowerPoint passes, even for an unknown ID, so the index, count, names
        // and progress are always re-sent.
        UpdateSlideDataSources();
      }
      else
        blnSuccess = false;

      return blnSuccess;
    }

    /// <summary>
    /// Takes no action and reports success for every ID.
    /// </summary>
    public bool RunExtendedCommand(int commandID, ExtendedCommand command)
    {
      return true;
    }

    public void RefreshDataSource(int dataID)
    {
      try
      {
        // Unknown IDs are ignored. Any exception from an update is logged and not rethrown.
        switch (dataID)
        {
          case DataID.PRESENTATION_FILE_NAMES:
            UpdateFileNames();
            break;
          case DataID.SLIDE_NAMES:
            UpdateSlideNames();
            break;
          case DataID.SLIDE_COUNT:
            UpdateSlideCount();
            break;
          case DataID.SLIDE_INDEX:
            UpdateSlideIndex();
            break;
          case DataID.CURRENT_SLIDE_NAME:
            UpdateCurrentSlideName();
            break;
          case DataID.NEXT_SLIDE_NAME:
            UpdateNextSlideName();
            break;
          case DataID.LAST_SLIDE_NAME:
            UpdateLastSlideName();
            break;
          case DataID.SLIDE_PROGRESS_STRING:
            UpdateSlideProgressStr();
            break;
          case DataID.SLIDE_IMAGE:
            UpdateSlideImageDataSource();
            break;
          default:
            break;
        }
      }
      catch (Exception ex)
      {
        ppLogDelegate("Exception refreshing datasource - " + ex.Message, PluginLogCategory.Error);
      }
    }

    private void UpdateSlideImageDataSource()
    {
      // Made lazily, so consumers always get an image, blank when no slide has been exported.
      if (slideImage == null) slideImage = new Bitmap(280, 200);
      DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.SLIDE_IMAGE, slideImage);
      ppDataEventDelegate(eventArgs);
    }

    /// <summary>
    /// Disposes the current thumbnail, and then publishes a new blank bitmap in its place.
    /// </summary>
    private void ClearSlideImage()
    {
      if (slideImage != null)
      {
        slideImage.Dispose();
        slideImage = null;
      }

      UpdateSlideImageDataSource();
    }

    private void GetSlideImage(Slide slide)
    {
      // Always writes to the same file under the local application data folder, so each export
      // overwrites the previous one.
      string tempDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Vectir", "Temp");

      if (Directory.Exists(tempDir) == false)
        Directory.CreateDirectory(tempDir);

      string filename = Path.Combine(tempDir, "ppImage.png");

      bool success = true;
      try
      {
        // The export size matches the 280x200 blank bitmap used by UpdateSlideImageDataSource.
        slide.Export(filename, @"png", 280, 200);
      }
      catch (Exception ex)
      {
        ppLogDelegate("Exception exporting slide image - " + ex.Message, PluginLogCategory.Error);
        success = false;
      }

      if (success == true)
      {
        Image tempImage = null;
        try
        {
          // Image.FromFile keeps the file locked while the image is alive, so a deep copy is kept
          // and the loaded image is disposed, which frees the file for the next export.
          tempImage = Image.FromFile(filename);
        }
        catch (Exception) { }

        if (tempImage != null)
        {
          slideImage = Graphics.DeepCopyImage(tempImage);
          tempImage.Dispose();
        }
        else
        {
          ppLogDelegate("Failed to load slide image from file", PluginLogCategory.Error);
          // After any failure the field is left null, so the publish below sends a blank bitmap.
          slideImage = null;
        }
      }
      else
      {
        slideImage = null;
      }

      UpdateSlideImageDataSource();
    }

    private void UpdateSlideDataSources()
    {
      // Records how many updates finished, so a logged "index = 2" means the index and count were
      // sent and UpdateCurrentSlideName threw.
      int counter = 0;

      try
      {
        UpdateSlideIndex();
        counter = 1;

        UpdateSlideCount();
        counter = 2;

        UpdateCurrentSlideName();
        counter = 3;

        UpdateNextSlideName();
        counter = 4;

        UpdateLastSlideName();
        counter = 5;

        UpdateSlideProgressStr();
        counter = 6;
      }
      catch (Exception)
      {
        ppLogDelegate("UpdateSlideDataSources exception - index = " + counter.ToString(), PluginLogCategory.Error);
      }
    }

    public void LoadSlide(string slideName)
    {
      if (ppPres != null)
      {
        if (ppPres.Slides != null)
        {
          bool foundMatch = false;
          int i = 0;
          // i ends at the 1-based position of the first matching name. For the names Intro and
          // Agenda, "Agenda" gives i = 2. Duplicate names always resolve to the first one.
          foreach (string name in slideNames)
          {
            i++;

            if (name == slideName)
            {
              foundMatch = true;
              break;
            }
          }

          try
          {
            if (foundMatch == true)
            {
              // If no view is cached, this call throws, and the catch logs the slide as failed to
              // load.
              ssView.GotoSlide(i, MsoTriState.msoTrue);
              UpdateSlideDataSources();
            }
            else
              ppLogDelegate("Slide '" + slideName + "' is not available", PluginLogCategory.Warning);
          }
          catch (Exception)
          {
            ppLogDelegate("Slide '" + slideName + "' failed to load", PluginLogCategory.Warning);
          }
        }
        else
          ppLogDelegate("No PowerPoint slides available", PluginLogCategory.Warning);
      }
      else
        ppLogDelegate("No PowerPoint presentation available", PluginLogCategory.Warning);
    }

    private void UpdateCurrentSlideName()
    {
      string slideName = "Unknown";

      if (ppPres != null && ppApp.ActivePresentation != null &&
          ssView != null && ssView.State != PpSlideShowState.ppSlideShowDone && ssView.Slide != null)
      {
        slideName = GetSlideName(ssView.Slide);
        // The thumbnail is exported whenever the current name is refreshed.
        GetSlideImage(ssView.Slide);
      }

      DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.CURRENT_SLIDE_NAME, slideName);
      ppDataEventDelegate(eventArgs);
    }

    private void UpdateNextSlideName()
    {
      string slideName = "Unknown";

      if (ppPres != null && ssView != null && ssView.State != PpSlideShowState.ppSlideShowDone)
      {
        int index = GetSlideIndex();
        // Indices are 1-based: at slide 3 of 5 this names slide 4, and at 5 of 5 it gives "[End of
        // slides]". An index of 0 names slide 1.
        if (index < ppApp.ActivePresentation.Slides.Count)
          slideName = GetSlideName(ppApp.ActivePresentation.Slides[index + 1]);
        else
          slideName = "[End of slides]";
      }

      DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.NEXT_SLIDE_NAME, slideName);
      ppDataEventDelegate(eventArgs);
    }

    private void UpdateLastSlideName()
    {
      string slideName = "Unknown";

      if (ppPres != null && ssView != null && ssView.State != PpSlideShowState.ppSlideShowDone)
      {
        int index = GetSlideIndex();
        // Names the slide before the current one: index 4 names slide 3, while index 1 or 0 gives
        // "[Start of slides]".
        if (index > 1)
        {
          if (ppApp.ActivePresentation.Slides != null && ppApp.ActivePresentation.Slides.Count > 1)
          {
            if (ppApp.ActivePresentation.Slides[(index - 1)] != null)
              slideName = GetSlideName(ppApp.ActivePresentation.Slides[index - 1]);
          }
        }
        else
          slideName = "[Start of slides]";
      }

      DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.LAST_SLIDE_NAME, slideName);
      ppDataEventDelegate(eventArgs);
    }

    private void UpdateSlideProgressStr()
    {
      string progressStr = "? of ?";

      if (ppPres != null && ssView != null)
      {
        int index = GetSlideIndex();
        // Gives, for example, "3 of 12". After the show is done, the index is 0, so it reads "0 of
        // 12".
        progressStr = index.ToString() + " of " + GetSlideCount().ToString();
      }

      DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.SLIDE_PROGRESS_STRING, progressStr);
      ppDataEventDelegate(eventArgs);
    }

    private void UpdateSlideCount()
    {
      DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.SLIDE_COUNT, GetSlideCount());
      ppDataEventDelegate(eventArgs);
    }

    /// <summary>
    /// Returns 0 when no presentation is cached or its slides are unavailable.
    /// </summary>
    private int GetSlideCount()
    {
      int slideCount = 0;
      if (ppPres != null && ppApp.ActivePresentation != null && ppApp.ActivePresentation.Slides != null)
        slideCount = ppApp.ActivePresentation.Slides.Count;

      return slideCount;
    }

    private void UpdateSlideIndex()
    {
      DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.SLIDE_INDEX, GetSlideIndex());
      ppDataEventDelegate(eventArgs);
    }

    private int GetSlideIndex()
    {
      int index = 0;
      // Returns 0 when there is no usable view, the show is done or no slide is current. Otherwise
      // it returns PowerPoint's 1-based slide index.
      if (ppPres != null && ppApp.ActivePresentation != null && ssView != null &&
          ssView.State != PpSlideShowState.ppSlideShowDone && ssView.Slide != null)
        index = ssView.Slide.SlideIndex;

      return index;
    }

    private void UpdateSlideNames()
    {
      // The list is rebuilt in place, not replaced, so the object already handed to the callback
      // changes along with it.
      if (slideNames.Count > 0) slideNames.Clear();

      if (ppApp != null)
      {
        if (ppApp.ActivePresentation != null)
        {
          foreach (Slide slide in ppApp.ActivePresentation.Slides)
          {
            slideNames.Add(GetSlideName(slide));
          }
        }
      }
      else
        slideNames.Clear();

      DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.SLIDE_NAMES, slideNames);
      ppDataEventDelegate(eventArgs);
    }

    /// <summary>
    /// Uses the title placeholder's text, falling back to slide.Name when it is missing or empty,
    /// and then cleans the result with CheckSlideTitle. It never returns null. On an exception it
    /// logs and returns whatever was set so far, or an empty string.
    /// </summary>
    private string GetSlideName(Slide slide)
    {
      string slideName = null;
      try
      {
        Shape shape = null;

        if (slide.Shapes != null && slide.Shapes.HasTitle == MsoTriState.msoTrue)
        {
          shape = slide.Shapes.Title;
        }

        if (shape != null && shape.TextFrame != null && shape.TextFrame.TextRange != null)
        {
          slideName = shape.TextFrame.TextRange.Text;
        }

        if (slideName == null)
        {
          slideName = slide.Name;
        }
        else if (slideName.Length == 0)
        {
          slideName = slide.Name;
        }

        slideName = CheckSlideTitle(slideName);
      }
      catch (Exception ex)
      {
        ppLogDelegate("Slide name exception - " + ex.Message, PluginLogCategory.Error);
      }

      if (slideName == null) slideName = "";

      return slideName;
    }

    private void UpdateFileNames()
    {
      // When the setting is null or the folder is missing, the previous list is kept but still
      // published.
      string path = getSettingDelegate("PresentationPath");
      if (path != null)
      {
        if (Directory.Exists(path))
        {
          ppFileNames.Clear();

          // Because the pattern has a three-letter extension, GetFiles also matches longer
          // extensions such as .pptx.
          string[] filenames = Directory.GetFiles(path, @"*.ppt");
          foreach (string filename in filenames)
          {
            ppFileNames.Add(Path.GetFileName(filename));
          }
        }
      }

      DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.PRESENTATION_FILE_NAMES, ppFileNames);
      ppDataEventDelegate(eventArgs);
    }

    /// <summary>
    /// Looks up fileName in the configured folder, closes the current presentation, opens the
    /// match, and starts its show. If no file matches, nothing happens and nothing is reported.
    /// Failures are shown through ShowMessage and not thrown.
    /// </summary>
    public void LoadPresentation(string fileName)
    {
      try
      {
        ppLogDelegate("Loading presentation - " + fileName, PluginLogCategory.General);
        string path = getSettingDelegate("PresentationPath");
        if (path != null)
        {
          if (Directory.Exists(path))
          {
            string[] filenames = Directory.GetFiles(path, @"*.ppt");
            foreach (string filename in filenames)
            {
              // The match is an exact, case-sensitive comparison against the bare file name, as
              // listed by UpdateFileNames.
              if (Path.GetFileName(filename) == fileName)
              {
                // Close current presentation
                if (CheckPowerPoint() == true)
                {
                  try
                  {
                    // Errors are ignored here, for example when no presentation is cached.
                    ppPres.Close();
                  }
                  catch(Exception)
                  { }

                  // Open new presentation
                  try
                  {
                    // The three flags are ReadOnly, Untitled and WithWindow, so the file opens
                    // read-only as an untitled copy in a visible window.
                    ppPres = ppApp.Presentations.Open(filename, MsoTriState.msoCTrue, MsoTriState.msoCTrue, MsoTriState.msoCTrue);
                  }
                  catch (Exception ex)
                  {
                    ShowMessage("PowerPoint Exception 2 - " + ex.Message);
                  }
                  // Caches the new window and view before rebuilding names and values, because
                  // those updates read the cached view.
                  try
                  {
                    // Start slideshow
                    ssWindow = ppPres.SlideShowSettings.Run();
                    ssView = ssWindow.View;

                    UpdateSlideNames();
                    UpdateSlideDataSources();
                  }
                  catch (Exception ex)
                  {
                    ShowMessage("PowerPoint Exception 3 - " + ex.Message);
                  }
                }



              }
            }
          }

        }

      }
      catch(Exception ex)
      {
        ShowMessage("PowerPoint Exception 1 - " + ex.Message);
      }
    }

    /// <summary>
    /// An empty title becomes a placeholder, and a title longer than 50 characters is cut to its
    /// first 50. Then newline sequences and vertical tabs become spaces. Cutting happens first, so
    /// a cut title that held a line break ends up shorter than 50.
    /// </summary>
    private string CheckSlideTitle(string title)
    {
      if (title != null && title.Length == 0)
      {
        title = "No silde title";
      }

      if (title.Length > 50)
      {
        title = title.Remove(50);
      }

      title = title.Replace(Environment.NewLine, " ");
      title = title.Replace("\v", " ");

      return title;
    }

    /// <summary>
    /// Raises the start event with the ID as text, "0".
    /// </summary>
    private void ppApp_SlideShowBegin(SlideShowWindow Wn)
    {
      PluginEventArgs eventArgs = new PluginEventArgs(EventID.SLIDE_SHOW_START.ToString());
      ppEventDelegate(eventArgs);
    }

    /// <summary>
    /// Drops the cached window and view, so the next command starts a new show. It then sends an
    /// empty name list and a blank thumbnail, and raises the finish event as "1".
    /// </summary>
    private void app_SlideShowEnd(Presentation Pres)
    {
      try
      {
        ssWindow = null;
        ssView = null;

        slideNames.Clear();
        ClearSlideImage();

        DataSourceEventArgs eventArgs = new DataSourceEventArgs(DataID.SLIDE_NAMES, slideNames);
        ppDataEventDelegate(eventArgs);

        PluginEventArgs eventArgs2 = new PluginEventArgs(EventID.SLIDE_SHOW_FINISH.ToString());
        ppEventDelegate(eventArgs2);
      }
      catch (Exception ex)
      {
        ppLogDelegate("Slide show end exception - " + ex.Message, PluginLogCategory.Error);
      }
    }

    /// <summary>
    /// Once the cached presentation is dropped, the Update methods report no presentation until
    /// RunStandardCommand picks up the active one again.
    /// </summary>
    private void ppApp_PresentationClose(Presentation Pres)
    {
      ppPres = null;
    }

    /// <summary>
    /// Closes the presentation and quits PowerPoint only when ppApp.Active equals msoCTrue. Every
    /// exception is swallowed.
    /// </summary>
    public void CloseController()
    {
      try
      {
        if (ppPres != null)
        {
          if (ppPres != null && ppApp.Active == Microsoft.Office.Core.MsoTriState.msoCTrue)
            ppPres.Close();
        }
        if (ppApp != null && ppApp.Active == Microsoft.Office.Core.MsoTriState.msoCTrue)
          ppApp.Quit();
      }
      catch (Exception)
      {
      }
    }
    
  }
}
