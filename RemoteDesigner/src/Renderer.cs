/*
 * Rebuilds WPF controls from a serialized profile tree and renders them to bitmaps.
 * GetProfileImage recreates the tree through LoadMobileControl and lays it out in three passes,
 * first at its design size, then at screen width and then at full screen size. It then hides the
 * standard controls collected by GetStandardControls and renders the result into a screen-sized
 * bitmap. Only after rendering does it build the profile's dialogs into the caller's list.
 * ExportToPng writes any canvas to a PNG file, and GetDefaultProfileIcon loads an icon embedded in
 * the assembly.
 */
namespace RemoteDesigner
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  using Vectir.ControlLib.Utility;
  using RemoteDesigner.Controls;


  /// <summary>
  /// Class to handle rendering the Remote Profile export to png.
  /// </summary>
  public class Renderer
  {
    /// <summary>
    /// Reset to 0 on each call and raised step by step, so Debug tells how far the last
    /// GetProfileImage got. Being static, it is shared by all calls, and concurrent calls overwrite
    /// each other's value.
    /// </summary>
    private static int debug = 0;
    /// <summary>
    /// Clients at or above this version also have image boxes hidden before rendering.
    /// </summary>
    private static Version StateTriggeredImageBoxVersion = new Version("3.3.0");
    public static int Debug { get { return debug; } }

    #region Public Methods
    /// <summary>
    /// Gets the profile image.
    /// </summary>
    /// <param name="profileDesign">The profile design.</param>
    /// <param name="screenSize">Size of the screen.</param>
    /// <param name="standardControls">The standard controls.</param>
    /// <param name="dialogControls">The dialog controls.</param>
    public static Image GetProfileImage(SerializableMobileControl profileDesign, Size screenSize, List<MobileControl> standardControls, List<MobileControl> dialogControls, Version clientVersion)
    {
      debug = 0;
      Image fileImage = null;

      int screenWidth = (int)screenSize.Width;
      int screenHeight = (int)screenSize.Height;

      // A null canvas makes this the root control, attached to no parent.
      MobileControl profileControl = LoadMobileControl(profileDesign, null);


      debug = 1;

      if (profileControl != null)
      {
        debug = 2;
        profileControl.UpdateLayout();

        debug = 3;
        // The first pass uses the control's own design width and height from ControlWidth and
        // ControlHeight.
        profileControl.Measure(new Size((int)profileControl.ControlWidth.Value, (int)profileControl.ControlHeight.Value));

        debug = 4;
        profileControl.Arrange(new Rect(0, 0, (int)profileControl.ControlWidth.Value, (int)profileControl.ControlHeight.Value));

        debug = 5;
        DesignWindow.EnableControlAlignment(profileControl);

        debug = 6;
        // The width is forced to the screen and laid out again with the design height, and then
        // the height is forced in a third pass. For example, on a 240 by 320 screen the control is
        // finally arranged at 240 by 320.
        profileControl.Width = screenWidth;

        debug = 7;
        profileControl.UpdateLayout();

        debug = 8;
        profileControl.Measure(new Size(screenWidth, (int)profileControl.ControlHeight.Value));

        debug = 9;
        profileControl.Arrange(new Rect(0, 0, screenWidth, (int)profileControl.ControlHeight.Value));

        debug = 10;
        profileControl.Height = screenHeight;

        debug = 11;
        profileControl.UpdateLayout();

        debug = 12;
        profileControl.Measure(new Size(screenWidth, screenHeight));

        debug = 13;
        profileControl.Arrange(new Rect(0, 0, screenWidth, screenHeight));

        debug = 14;
        // Adds to the caller's list without clearing it first; the loop below then marks those
        // controls Hidden so they are not drawn into the bitmap.
        Renderer.GetStandardControls(standardControls, profileControl);

        debug = 15;

        foreach (MobileControl control in standardControls)
        {
          debug = 16;
          // Every standard control except image boxes is hidden; image boxes stay visible unless
          // clientVersion reaches the version held in StateTriggeredImageBoxVersion.
          if (control.ControlType != typeof(MobileImageBox))
          {
            debug = 17;
            control.Visibility = Visibility.Hidden;
          }
          // For some reason, State Triggered Image Boxes with unselected images were
          // appearing as white, so we'll hide them to fix that bug
          else
          {
            if (clientVersion >= StateTriggeredImageBoxVersion)
              control.Visibility = Visibility.Hidden;
          }
        }

        debug = 18;
        profileControl.UpdateLayout();

        debug = 19;
        // At 96 DPI one device-independent unit equals one pixel, so the bitmap is exactly
        // screenWidth by screenHeight pixels.
        RenderTargetBitmap controlImage = new RenderTargetBitmap(screenWidth, screenHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
        debug = 20;
        
        if (controlImage != null)
        {
          debug = 21;
          controlImage.Render(profileControl);
          debug = 22;
          // The bitmap is wrapped in a WPF Image element; the method returns null when
          // profileControl is null.
          fileImage = new Image();
          debug = 23;
          fileImage.Source = controlImage;
          debug = 24;
        }

        if (profileDesign.ProfileDialogs != null)
        {
          debug = 25;
          // Dialogs are built after the render, so they never appear in the image; they are
          // appended to the caller's dialogControls list.
          Renderer.LoadDialogControls(profileDesign.ProfileDialogs, dialogControls);
          debug = 26;
        }
        debug = 27;
      }

      debug = 28;
      return fileImage;
    }

    /// <summary>
    /// Recreates each serialized dialog as a top-level control and appends it. Unlike
    /// LoadMobileControl, this does not load children and does not set IgnoreAlignment.
    /// </summary>
    public static void LoadDialogControls(List<SerializableMobileControl> serializableDialogs, List<MobileControl> dialogControls)
    {
      MobileControl dialogControl;
      foreach (SerializableMobileControl serializableDialog in serializableDialogs)
      {
        // ControlType must name a MobileControl subclass with a public parameterless constructor,
        // or CreateInstance or the cast throws.
        dialogControl = (MobileControl)Activator.CreateInstance(serializableDialog.ControlType);
        dialogControl.LoadExistingProperties(serializableDialog.Properties);
        dialogControl.InitialiseControl();
        dialogControls.Add(dialogControl);
      }
    }

    /// <summary>
    /// Loads the mobile control.
    /// </summary>
    /// <param name="serializableDesign">The serializable design.</param>
    /// <param name="parentCanvas">The parent canvas.</param>
    private static MobileControl LoadMobileControl(SerializableMobileControl serializableDesign, Canvas parentCanvas)
    {
      MobileControl control = null;
      control = (MobileControl)Activator.CreateInstance(serializableDesign.ControlType);
      if (control != null)
      {
        // Set before properties are loaded and before the control joins its parent.
        control.IgnoreAlignment = true;

        // A child subscribes to the parent control's SizeChanged before being added, so its
        // OnParentSizeChanged runs whenever the parent resizes. The canvas's Parent must be a
        // MobileControl.
        if (parentCanvas != null)
        {
          MobileControl parentControl = parentCanvas.Parent as MobileControl;
          parentControl.SizeChanged += new SizeChangedEventHandler(control.OnParentSizeChanged);
          parentCanvas.Children.Add(control);
        }

        // Properties are loaded and the control initialised only after it has joined the canvas,
        // and then the GUID from the serialized form is restored.
        control.LoadExistingProperties(serializableDesign.Properties);
        control.InitialiseControl();
        control.ControlGUID = serializableDesign.ControlGUID;

        control.UpdateLayout();

        // Recursion is depth first, and each child is added to this control's Child canvas in the
        // serialized order.
        if (serializableDesign.Children != null)
        {
          Canvas childrenCanvas = control.Child as Canvas;

          foreach (SerializableMobileControl childSerializableDesign in serializableDesign.Children)
            Renderer.LoadMobileControl(childSerializableDesign, childrenCanvas);
        }

        control.ShowGridLines = false;
      }

      return control;
    }

    /// <summary>
    /// Gets the standard controls.
    /// </summary>
    /// <param name="standardControls">The standard controls.</param>
    /// <param name="parentControl">The parent control.</param>
    public static void GetStandardControls(List<MobileControl> standardControls, MobileControl parentControl)
    {
      Canvas childCanvas = parentControl.Child as Canvas;
      if (childCanvas != null)
      {
        foreach (UIElement child in childCanvas.Children)
        {
          MobileControl control = child as MobileControl;
          if (control != null)
          {
            // A control of one of these five types is collected and not searched further, so
            // anything nested inside it is skipped. Any other control with a Child is searched
            // recursively; for example, a plain container holding a button adds that button.
            if (control.ControlType == typeof(MobileTextBox) ||
                control.ControlType == typeof(MobileProgressBar) ||
                control.ControlType == typeof(MobileButton) ||
                control.ControlType == typeof(MobileImageBox) ||
                control.ControlType == typeof(MobileTouchPad))
            {
              standardControls.Add(control);
              continue;
            }
            else if (control.Child != null)
            {
              Renderer.GetStandardControls(standardControls, control);
            }
          }
        }
      }
    }

    public static void ExportToPng(Uri path, Canvas surface)
    {
      // A null path returns before any layout or file work.
      if (path == null) return;

      // The layout transform is removed so the canvas renders at its own Width and Height, and it
      // is put back after the file is written.
      Transform transform = surface.LayoutTransform;
      surface.LayoutTransform = null;

      Size size = new Size(surface.Width, surface.Height);
      surface.Measure(size);
      surface.Arrange(new Rect(size));

      RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96d, 96d, System.Windows.Media.PixelFormats.Pbgra32);
      renderBitmap.Render(surface);

      // FileMode.Create replaces an existing file at that path.
      using (FileStream outStream = new FileStream(path.LocalPath, FileMode.Create))
      {
        PngBitmapEncoder encoder = new PngBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
        encoder.Save(outStream);
      }

      surface.LayoutTransform = transform;
    }

    /// <summary>
    /// Gets the default profile icon.
    /// </summary>
    public static System.Drawing.Image GetDefaultProfileIcon()
    {
      System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
      // Reads the PNG embedded in this assembly under that resource name; the name has to match
      // the resource's namespace-qualified path exactly.
      System.Drawing.Image image = Vectir.ControlLib.Utility.Graphics.GetImageFromAssembly(assembly, "RemoteDesigner.Controls.Images.remote-128.png");
      return image;
    }
    #endregion Public Methods
  }
}
