/*
 * A frameless WPF window base that draws its own title bar from a control template and handles
 * moving, edge sizing and the maximised bounds itself. The constructor hooks StateChanged, which
 * mirrors WindowState into Maximised, and Loaded, which adds WndProc to the window's HWND so that
 * WM_GETMINMAXINFO fits the maximised size to the nearest monitor's work area. Subclasses call
 * PrepareWindow or PrepareDialog; on Loaded, these join the template's buttons and add the mouse
 * handlers. MouseMove records in isresizing and sizingAction which edge the pointer is on, and
 * PreviewMouseLeftButtonDown turns that into a system size command. The SizeChanged handler shares
 * maximisedWidth, dX and fixWidth with WmGetMinMaxInfo, to pull back a maximised width that
 * overshoots the work area.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Forms;
using System.IO;

using System.Reflection;
using System.Windows.Media;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using MessageBox = System.Windows.MessageBox;
namespace Vectir.ControlLib.Controls
{
	public class VectirWindow : Window
	{
		private ImageButton btnMinimise;
		private ImageButton btnMaximise;
		private ImageButton btnClose;
		private const int WM_POPUPSYSTEMMENU = 0x0313;
		private const int WM_SYSCOMMAND = 0x0112;
		/// <summary>
		/// Win32 edge codes which, added to SC_SIZE, choose the edge or corner that a system size
		/// command drags.
		/// </summary>
		private const int WMSZ_BOTTOM = 6;
		private const int WMSZ_BOTTOMLEFT = 7;
		private const int WMSZ_BOTTOMRIGHT = 8;
		private const int WMSZ_LEFT = 1;
		private const int WMSZ_RIGHT = 2;
		private const int WMSZ_TOP = 3;
		private const int WMSZ_TOPLEFT = 4;
		private const int WMSZ_TOPRIGHT = 5;

		private const int SC_SIZE = 0xF000;
		private const int SC_MINIMIZE = 0xF020;
		private const int SC_RESTORE = 0xF120;

		/// <summary>
		/// Each member equals its WMSZ code, so (int)sizingAction can be added straight to SC_SIZE,
		/// as PreviewMouseLeftButtonDown does.
		/// </summary>
		public enum SizingAction { North = WMSZ_TOP, South = WMSZ_BOTTOM, East = WMSZ_RIGHT, West = WMSZ_LEFT, NorthEast = WMSZ_TOPRIGHT, NorthWest = WMSZ_TOPLEFT, SouthEast = WMSZ_BOTTOMRIGHT, SouthWest = WMSZ_BOTTOMLEFT }


		/// <summary>
		/// resizing is set when a system size starts and cleared by MouseMove once the left button
		/// is up; isresizing means the last MouseMove found the pointer inside a sizing band.
		/// </summary>
		bool resizing;
		bool isresizing;
		SizingAction sizingAction;
		/// <summary>
		/// Cursor captured as sizing starts, which SizeChanged puts back while resizing is true.
		/// </summary>
		private System.Windows.Forms.Cursor styteCursor;
		/// <summary>
		/// dX holds how many pixels a maximised width went past maximisedWidth; fixWidth asks the
		/// next maximised WM_GETMINMAXINFO to subtract it once.
		/// </summary>
		private int dX = 0;
		private int maximisedWidth = 0;
		private bool fixWidth = false;

		#region Window Stuff

		/// <summary>
		/// Used to send the system size command that starts a native resize from a mouse press.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Mirrors WindowState == Maximized for the template to bind to; MouseMove reads it to stop
		/// dragging a maximised window.
		/// </summary>
		protected static readonly DependencyProperty MaximisedProperty = DependencyProperty.Register("Maximised", typeof(bool), typeof(VectirWindow));



		static VectirWindow()
		{
			// Points the default style key at this type, so the theme style that supplies the
			// named template parts is applied instead of Window's.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(VectirWindow), new FrameworkPropertyMetadata(typeof(VectirWindow)));

		}

		/// <summary>
		/// Only state syncing and the message hook are set up here; the title bar buttons and mouse
		/// moving or sizing work only after a subclass calls PrepareWindow or PrepareDialog.
		/// </summary>
		public VectirWindow()
		{
			
			this.StateChanged += new EventHandler(VectirWindow_StateChanged);
			this.Loaded += new RoutedEventHandler(VectirWindow_Loaded);

		}

		/// <summary>
		/// Joins the window to the parts of its template: the title bar buttons, and moving and
		/// sizing by the mouse where the window has no frame of its own.
		/// </summary>
		protected void PrepareWindow(VectirWindow window)
		{
			// SetupTemplateParts runs on Loaded because Template.FindName can only find parts once
			// the template is applied.
			window.Loaded += new RoutedEventHandler(SetupTemplateParts);
			window.MouseMove += new System.Windows.Input.MouseEventHandler(VectirWindow_MouseMove);
			window.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(VectirWindow_PreviewMouseLeftButtonDown);
		}

		protected void PrepareDialog(VectirWindow dialog)
		{
			PrepareWindow(dialog);
			// SetupTemplateParts adds the default icon only when ShowInTaskbar is true, so dialogs
			// keep no icon unless one is set; setting MinimiseButtonVisible through its setter
			// afterwards turns ShowInTaskbar back on.
			dialog.ShowInTaskbar = false;
		}

		internal bool Maximised
		{
			get { return (bool)GetValue(MaximisedProperty); }
			set { SetValue(MaximisedProperty, value); }
		}



		private void VectirWindow_StateChanged(object sender, EventArgs e)
		{
			if (this.WindowState == WindowState.Maximized)
			{
				Maximised = true;
			}
			else
			{
				Maximised = false;
			}
		}

		/// <summary>
		/// The template must hold the parts HeaderIconPanel, HeaderIconImage and WindowButtonsPanel
		/// as StackPanels or Image, and btnMinimise, btnMaximise and btnClose as ImageButtons; the
		/// casts fail for any other type.
		/// </summary>
		private void SetupTemplateParts(object sender, EventArgs e)
		{
			StackPanel iconPanel = (StackPanel)this.Template.FindName("HeaderIconPanel", this);
			Image headerImage = (Image)this.Template.FindName("HeaderIconImage", this);
			// The header image is taken out of the panel rather than hidden, so it takes no space
			// when HeaderIcon is null.
			if (HeaderIcon == null)
			{
				iconPanel.Children.Remove(headerImage);
			}
			StackPanel buttonPanel = (StackPanel)this.Template.FindName("WindowButtonsPanel", this);
			btnMinimise = (ImageButton)this.Template.FindName("btnMinimise", this);
			// The visibility properties are read once at load: the button is removed, or its Click
			// is wired, and later changes to the property do not add the button back or remove it.
			if (MinimiseButtonVisible)
			{
				btnMinimise.Click += new RoutedEventHandler(btnMinimise_Click);
			}
			else
			{
				buttonPanel.Children.Remove(btnMinimise);
			}
			btnMaximise = (ImageButton)this.Template.FindName("btnMaximise", this);
			if (MaximiseButtonVisible)
			{
				btnMaximise.Click += new RoutedEventHandler(btnMaximise_Click);
			}
			else
			{
				buttonPanel.Children.Remove(btnMaximise);
			}
			btnClose = (ImageButton)this.Template.FindName("btnClose", this);
			btnClose.Click += new RoutedEventHandler(btnClose_Click);
			// The default icon is read from an embedded resource only for a window shown in the
			// taskbar with no Icon; any exception while loading it is caught and the window stays
			// without an icon.
			if (ShowInTaskbar && Icon == null)
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				try
				{
					Stream iconStream = assembly.GetManifestResourceStream("Vectir.ControlLib.Images.DefaultIcon.ico");
					Icon = BitmapFrame.Create(iconStream);
					iconStream.Dispose();
				}
				catch (Exception)
				{
				}
			}
		}

		private void btnMinimise_Click(object sender, RoutedEventArgs e)
		{
			WindowState = System.Windows.WindowState.Minimized;
			e.Handled = true;
		}

		private void btnMaximise_Click(object sender, RoutedEventArgs e)
		{
			// Toggles only between Normal and Maximized; from Minimized nothing changes.
			if (WindowState == System.Windows.WindowState.Maximized)
			{
				WindowState = System.Windows.WindowState.Normal;
			}
			else if (WindowState == System.Windows.WindowState.Normal)
			{
				WindowState = System.Windows.WindowState.Maximized;
			}
			e.Handled = true;
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
			e.Handled = true;
		}

		/// <summary>
		/// Applied by VectirWindow_ContentRendered, which sets WindowState to it if the two differ.
		/// </summary>
		WindowState _startupState;
		public WindowState WindowStartupState
		{
			get
			{
				return _startupState;
			}
			set { _startupState = value; }
		}
		public bool MinimiseButtonVisible
		{
			get { return (bool)GetValue(MinimiseButtonVisibleProperty); }
			// Showing the minimise button forces ShowInTaskbar on, so a minimised window can still
			// be found from the taskbar.
			set
			{
				SetValue(MinimiseButtonVisibleProperty, value);
				if (value)
				{
					this.ShowInTaskbar = true;
				}
			}
		}

		// Using a DependencyProperty as the backing store for MinimiseButtonVisible.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty MinimiseButtonVisibleProperty =
			DependencyProperty.Register("MinimiseButtonVisible", typeof(bool), typeof(VectirWindow), new UIPropertyMetadata(new PropertyChangedCallback(MinimiseButtonVisibleChanged)));

		static void MinimiseButtonVisibleChanged(DependencyObject e, DependencyPropertyChangedEventArgs args)
		{
			VectirWindow wind = (VectirWindow)e;
			bool val = (bool)args.NewValue;


		}

		public bool MaximiseButtonVisible
		{
			get { return (bool)GetValue(MaximiseButtonVisibleProperty); }
			set { SetValue(MaximiseButtonVisibleProperty, value); }
		}

		// Using a DependencyProperty as the backing store for MaximiseButtonVisible.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty MaximiseButtonVisibleProperty =
			DependencyProperty.Register("MaximiseButtonVisible", typeof(bool), typeof(VectirWindow));



		public ImageSource HeaderIcon
		{
			get { return (ImageSource)GetValue(HeaderIconProperty); }
			set { SetValue(HeaderIconProperty, value); }
		}

		// Using a DependencyProperty as the backing store for HeaderIcon.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty HeaderIconProperty =
			DependencyProperty.Register("HeaderIcon", typeof(ImageSource), typeof(VectirWindow));

		#endregion

		#region MessageFiltering
		private void VectirWindow_Loaded(object sender, EventArgs e)
		{
			// The HWND exists by the time Loaded fires, so the hook can be added to its HwndSource
			// here.
			WindowInteropHelper windowHelper = new WindowInteropHelper(this);
			IntPtr windowHandle = windowHelper.Handle;
			HwndSource source = HwndSource.FromHwnd(windowHandle);
			source.AddHook(new HwndSourceHook(WndProc));
		}

		const int WM_GETMINMAXINFO = 0x24;

		// Controls the minmax size of the window
		private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Answers WM_GETMINMAXINFO itself and marks it handled, so default processing does not
			// replace the values. It turns SC_RESTORE into WindowState.Normal, and it returns zero
			// for every message.
			switch (msg)
			{
				case WM_GETMINMAXINFO:
					WmGetMinMaxInfo(hwnd, lParam, WindowState == System.Windows.WindowState.Maximized);
					handled = true;
					break;
				case WM_SYSCOMMAND:
					// The low four bits of a system command's wParam belong to the system and are
					// masked off; for example, 0xF122 & 0xFFF0 gives 0xF120, which is SC_RESTORE.
					if ((wParam.ToInt64() & 0xFFF0) == SC_RESTORE)
						WindowState = System.Windows.WindowState.Normal;
					break;
				default:
					break;
			}

			return IntPtr.Zero;

		}

		/// <summary>
		/// Reads MINMAXINFO from lParam, rewrites the maximised position and size and writes it
		/// back. Example: a monitor at (1920,0)-(3840,1080) with a work area of
		/// (1920,0)-(3840,1040) gives a position of (0,0), relative to the monitor, and a size of
		/// 1920x1040.
		/// </summary>
		private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam, bool maximised)
		{
			MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

			// If no monitor is found, the structure is written back unchanged.
			var currentScreen = MonitorFromWindow(hwnd, /*MONITOR_DEFAULTTONEAREST*/2);
			if (currentScreen != IntPtr.Zero)
			{
				MONITORINFO monitorInfo = new MONITORINFO();
				// MONITORINFO is a class, so it is passed by reference and filled in place; its
				// constructor sets the cbSize this call requires.
				GetMonitorInfo(currentScreen, monitorInfo);
				RECT rcWorkArea = monitorInfo.rcWork;
				RECT rcMonitorArea = monitorInfo.rcMonitor;
				mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
				mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
				mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
				mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
				// Saved so that SizeChanged can tell when a maximised window came out wider than
				// the work area.
				maximisedWidth = mmi.ptMaxSize.x;
				// Account for the size of the window that we fixed earlier 
				if (fixWidth)
				{
					if (maximised)
					{
						mmi.ptMaxSize.x -= dX;
						fixWidth = false;
					}
				}

				if (maximised)
				{
					// Account for space wasted due to the autohide settings of the Taskbar. 
					IntPtr taskbar = User32.FindWindow("Shell_TrayWnd", null);
					APPBARDATA appbardata = new APPBARDATA();
					appbardata.cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA));
					appbardata.hWnd = taskbar;
					appbardata.cbSize = (uint)Marshal.SizeOf(typeof(APPBARDATA));
					IntPtr result = Shell32.SHAppBarMessage(ABM.GetState, ref appbardata);
					int ret = result.ToInt32();
					bool autoHide = ((ret & ABS.Autohide) == ABS.Autohide);
					// When the GetState flags show that the taskbar auto-hides, the maximised
					// height is cut by one pixel so that the window stops short of the full work
					// area.
					if (autoHide)
					{
						mmi.ptMaxSize.y -= 1;
					}
				}
			}
			// Copies the edited structure back into the buffer the system reads, which is how the
			// new bounds take effect.
			Marshal.StructureToPtr(mmi, lParam, true);


		}

		/// <summary>
		/// Reapplies the saved cursor during a native resize and clamps the size up to MinWidth and
		/// MinHeight. If a maximised window is wider than maximisedWidth, it records the overshoot
		/// and cycles to Normal and back to Maximized so that WM_GETMINMAXINFO runs again. Example:
		/// a width of 1936 against 1920 gives dX 16 and a next maximised width of 1904.
		/// </summary>
		void VectirWindow_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				if (resizing)
					System.Windows.Forms.Cursor.Current = styteCursor;
				if (this.Width < this.MinWidth)
				{
					this.Width = this.MinWidth;
				}
				if (this.Height < this.MinHeight)
				{
					this.Height = this.MinHeight;
				}
			}
			catch (Exception err)
			{
				MessageBox.Show("Exception during VectirWindow_SizeChanged: " + err.Message);
			}

			if (this.WindowState == WindowState.Maximized)
			{
				Size _newSize = e.NewSize;
                
				if (_newSize.Width > maximisedWidth)
				{
					dX = (int)e.NewSize.Width - maximisedWidth;
					fixWidth = true;
					WindowState = System.Windows.WindowState.Normal;
					WindowState = System.Windows.WindowState.Maximized;
					// Returns early so that dX survives until WmGetMinMaxInfo uses it; every other
					// path resets it to 0.
					return;
				}
			}
			dX = 0;
		}

		/// <summary>
		/// Declared as a class, so GetMonitorInfo receives a pointer to it and its fields come back
		/// filled.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public class MONITORINFO
		{
			public int cbSize;

			public RECT rcMonitor;

			public RECT rcWork;

			public int dwFlags;

			public MONITORINFO()
			{
				cbSize = Marshal.SizeOf(typeof(MONITORINFO));
				rcMonitor = new RECT();
				rcWork = new RECT();
			}
		}


		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			public static readonly RECT Empty = new RECT();

			public int Width
			{
				get
				{
					return Math.Abs(right - left);
				}
			}
			public int Height
			{
				get
				{
					return bottom - top;
				}
			}

			public RECT(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}

			public RECT(RECT rcSrc)
			{
				this.left = rcSrc.left;
				this.top = rcSrc.top;
				this.right = rcSrc.right;
				this.bottom = rcSrc.bottom;
			}

			/// <summary>
			/// True for a zero-area or inverted rectangle, such as top 10 and bottom 4.
			/// </summary>
			public bool IsEmpty
			{
				get
				{
					return left >= right ||
						top >= bottom;
				}
			}

			public override string ToString()
			{
				// Empty is the all-zero default, so any all-zero RECT prints as empty.
				if (this == RECT.Empty) { return "RECT {Empty}"; }
				return "RECT { left : " + left + " / top : "
					+ top + " / right : " + right + " / bottom : "
					+ bottom + " }";
			}

			public override bool Equals(object obj)
			{
				if (!(obj is RECT)) { return false; }
				return (this == (RECT)obj);
			}


			/// <summary>Return the HashCode for this struct (not garanteed to be unique)</summary>
			public override int GetHashCode()
			{
				// Sums the four fields, so (1,2,3,4) and (4,3,2,1) share a hash; equal rectangles
				// always hash alike.
				return left.GetHashCode() + top.GetHashCode()
					+ right.GetHashCode() + bottom.GetHashCode();
			}


			/// <summary> Determine if 2 RECT are equal (deep compare)</summary>
			public static bool operator ==(RECT rect1, RECT rect2)
			{
				return (rect1.left == rect2.left && rect1.top == rect2.top
						&& rect1.right == rect2.right && rect1.bottom == rect2.bottom);
			}

			/// <summary> Determine if 2 RECT are different(deep compare)</summary>
			public static bool operator !=(RECT rect1, RECT rect2)
			{
				return !(rect1 == rect2);
			}
		}

		[DllImport("user32")]
		internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

		[DllImport("user32")]
		internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

		/// <summary>
		/// Message codes for SHAppBarMessage; WmGetMinMaxInfo sends only GetState, whose result
		/// holds ABS flag bits.
		/// </summary>
		public enum ABM : uint
		{
			New = 0x00000000,
			Remove = 0x00000001,
			QueryPos = 0x00000002,
			SetPos = 0x00000003,
			GetState = 0x00000004,
			GetTaskbarPos = 0x00000005,
			Activate = 0x00000006,
			GetAutoHideBar = 0x00000007,
			SetAutoHideBar = 0x00000008,
			WindowPosChanged = 0x00000009,
			SetState = 0x0000000a
		}

		public enum ABE : uint
		{
			Left = 0,
			Top = 1,
			Right = 2,
			Bottom = 3
		}

		public struct APPBARDATA
		{
			public uint cbSize;
			public IntPtr hWnd;
			public uint uCallbackMessage;
			public ABE uEdge;
			public RECT rc;
			public int lParam;
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct POINT
		{
			public int x;
			public int y;

			public POINT(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
		}
		/// <summary>
		/// The field order follows the native MINMAXINFO layout that PtrToStructure and
		/// StructureToPtr copy.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct MINMAXINFO
		{
			public POINT ptReserved;
			public POINT ptMaxSize;
			public POINT ptMaxPosition;
			public POINT ptMinTrackSize;
			public POINT ptMaxTrackSize;
		};

		public static class ABS
		{
			public const int Autohide = 0x0000001;
			public const int AlwaysOnTop = 0x0000002;
		}
		public static class Shell32
		{
			[DllImport("shell32.dll", SetLastError = true)]
			public static extern IntPtr SHAppBarMessage(ABM dwMessage, [In] ref APPBARDATA pData);
		}
		public static class User32
		{
			[DllImport("user32.dll", SetLastError = true)]
			public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		}

		#endregion

		/// <summary>
		/// Finds which sizing band the pointer is in, using Width and Height, and only when
		/// ResizeMode allows resizing and the window is not maximised. The bands are the top
		/// (Y&lt;6), bottom (Y&gt;Height-7), left (X&lt;6) and right (X&gt;Width-5); near the ends
		/// of each band, a corner is chosen. Example: with Width 800, X=796 in the middle height is
		/// East, while X=795 is no band.
		/// </summary>
		void VectirWindow_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			Point position = e.GetPosition(this);
			DependencyObject obj = this.InputHitTest(position) as DependencyObject;
			if (obj != null)
			{
				if (this.ResizeMode == ResizeMode.CanResize || this.ResizeMode == ResizeMode.CanResizeWithGrip)
				{
					if (this.WindowState != WindowState.Maximized)
					{
						if (position.Y < 6)
						{
							if (position.X < 8)
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNWSE;
								sizingAction = SizingAction.NorthWest;
							}
							else if (position.X > this.Width - 9)
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNESW;
								sizingAction = SizingAction.NorthEast;
							}
							else
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNS;
								sizingAction = SizingAction.North;
							}
							isresizing = true;
						}
						else if (position.Y > this.Height - 7)
						{
							if (position.X < 8)
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNESW;
								sizingAction = SizingAction.SouthWest;
							}
							else if (position.X > this.Width - 9)
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNWSE;
								sizingAction = SizingAction.SouthEast;
							}
							else
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNS;
								sizingAction = SizingAction.South;
							}
							isresizing = true;
						}
						else if (position.X < 6)
						{
							if (position.Y < 8)
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNWSE;
								sizingAction = SizingAction.NorthWest;
							}
							else if (position.Y > this.Height - 8 + 1)
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNESW;
								sizingAction = SizingAction.SouthWest;
							}
							else
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeWE;
								sizingAction = SizingAction.West;
							}
							isresizing = true;
						}
						else if (position.X > this.Width - 6 + 1)
						{
							if (position.Y < 8)
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNESW;
								sizingAction = SizingAction.NorthEast;
							}
							else if (position.Y > this.Height - 8 + 1)
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeNWSE;
								sizingAction = SizingAction.SouthEast;
							}
							else
							{
								System.Windows.Forms.Cursor.Current = Cursors.SizeWE;
								sizingAction = SizingAction.East;
							}
							isresizing = true;
						}
						else
						{
							isresizing = false;
						}
					}
					else
					{
						isresizing = false;
					}
				}
				else
				{
					isresizing = false;
				}

				// Outside any band, a released button ends resizing and resets the arrow cursor; a
				// pressed button inside the title bar's height drags the window, unless maximised.
				// The title bar part must be a DockPanel named TitleBarPanel.
				if (!isresizing)
				{
					if (e.LeftButton == System.Windows.Input.MouseButtonState.Released)
					{
						this.Cursor = System.Windows.Input.Cursors.Arrow;
						resizing = false;
					}
					else if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
					{
						DockPanel titleBar = (DockPanel)this.Template.FindName("TitleBarPanel", this);
						if (position.Y < titleBar.ActualHeight && !Maximised)
						{
							DragMove();
						}
					}
				}
			}
			// Marked handled on every move, inside a band or not.
			e.Handled = true;

		}

		/// <summary>
		/// Acts only when the last MouseMove marked a sizing band. It saves the cursor for
		/// SizeChanged and sends SC_SIZE plus the edge code, such as 0xF000 + 2 for East, to start
		/// a native resize. Outside a band, the press stays unhandled so content still receives the
		/// click.
		/// </summary>
		void VectirWindow_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			Point position = e.GetPosition(this);
			DependencyObject obj = this.InputHitTest(position) as DependencyObject;
			if (isresizing && obj != null)
			{
				Window win = Window.GetWindow(this);
				if (win != null)
				{
					WindowInteropHelper helper = new WindowInteropHelper(win);

					resizing = true;
					styteCursor = System.Windows.Forms.Cursor.Current;
					SendMessage(helper.Handle, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)sizingAction), IntPtr.Zero);
					SendMessage(helper.Handle, 514, IntPtr.Zero, IntPtr.Zero);
				}
				e.Handled = true;
			}
			else
			{
				e.Handled = false;
			}
		}

		void VectirWindow_ContentRendered(object sender, EventArgs e)
		{
			// Applies WindowStartupState once the content has first rendered, so the window is
			// shown in that state.
			if (this.WindowState != WindowStartupState) this.WindowState = WindowStartupState;
		}


	}
}
