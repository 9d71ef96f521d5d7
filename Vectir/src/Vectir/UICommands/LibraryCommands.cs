/*
 * Defines the program's shared set of WPF routed UI commands, each with an optional keyboard
 * shortcut, and exposes them through read-only static properties. Each private gesture collection
 * is created just before the command that receives it. All of this happens in the class's static
 * field initializers, on the first access to any member. Views bind these commands to buttons,
 * menus and command bindings and supply their own handlers, since no command here carries any
 * handling logic. A few properties hand back the built-in ApplicationCommands instances instead of
 * new commands, so editing commands share one identity with standard WPF controls.
 */
using System.Windows.Input;
using System.Windows.Threading;

namespace Vectir.UICommands
{
	/// <summary>
	/// Contains all standard Vectir routed UI commands.
	/// </summary>
	public static class LibraryCommands
	{
		#region Fields and their UI command property exposers.
		
		#region Help command.

		// Shared command and gestures.
		private static InputGestureCollection helpGestures = new InputGestureCollection { new KeyGesture(Key.F1) };
		/// <summary>
		/// The constructor takes the display text, the command name and the owner type, plus the
		/// gestures that trigger the command. Static initializers run in textual order, so each
		/// gesture field must stay above the command that uses it; otherwise it would still be
		/// unassigned when the command is built.
		/// </summary>
		private static RoutedUICommand helpCommand = new RoutedUICommand("Help", "HelpCommand", typeof(LibraryCommands), helpGestures);

		#endregion

		#region MacroListView commands.

		#region AddGroupCommand.

		/// <summary>
		/// Ctrl+G; the plain Ctrl+letter shortcuts here are kept apart from the Ctrl+Shift+letter
		/// ones further down.
		/// </summary>
		private static InputGestureCollection addGroupGestures = new InputGestureCollection { new KeyGesture(Key.G, ModifierKeys.Control) };
		private static RoutedUICommand addGroupCommand = new RoutedUICommand("AddGroup", "AddGroupCommand", typeof(LibraryCommands), addGroupGestures);

		#endregion

		#region AddMacroCommand.

		/// <summary>
		/// Ctrl+M adds a macro, while Ctrl+Shift+M (AddProfileMenu below) is a separate gesture, so
		/// the two must not be merged when shortcuts are edited.
		/// </summary>
		private static InputGestureCollection addMacroGestures = new InputGestureCollection { new KeyGesture(Key.M, ModifierKeys.Control) };
		private static RoutedUICommand addMacroCommand = new RoutedUICommand("AddMacro", "AddMacroCommand", typeof(LibraryCommands), addMacroGestures);

		#endregion

		#region AddEvent command.

		/// <summary>
		/// Ctrl+Shift+E differs from EnableItem's Ctrl+E only by Shift.
		/// </summary>
		private static InputGestureCollection addEventGestures = new InputGestureCollection { new KeyGesture(Key.E, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand addEventCommand = new RoutedUICommand("AddEvent", "AddEventCommand", typeof(LibraryCommands), addEventGestures);

		#endregion

		#region AddTouchScreenEventCommand

		/// <summary>
		/// Ctrl+Shift+T sits beside EditItem's Ctrl+T.
		/// </summary>
		private static InputGestureCollection addTouchScreenEventGestures = new InputGestureCollection { new KeyGesture(Key.T, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand addTouchScreenEventCommand = new RoutedUICommand("AddTouchScreenEvent", "AddTouchScreenEventCommand", typeof(LibraryCommands), addTouchScreenEventGestures);

		#endregion

		#region AddRemoteProfileCommand.

		private static InputGestureCollection addRemoteProfileGestures = new InputGestureCollection { new KeyGesture(Key.P, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand addRemoteProfileCommand = new RoutedUICommand("AddRemoteProfile", "AddRemoteProfileCommand", typeof(LibraryCommands), addRemoteProfileGestures);

		#endregion

		#region AddProfileMenuCommand.

		/// <summary>
		/// Ctrl+Shift+M sits beside AddMacro's Ctrl+M.
		/// </summary>
		private static InputGestureCollection addProfileMenuGestures = new InputGestureCollection { new KeyGesture(Key.M, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand addProfileMenuCommand = new RoutedUICommand("AddProfileMenu", "AddProfileMenuCommand", typeof(LibraryCommands), addProfileMenuGestures);

		#endregion

		#region AddProfileMenuItemCommand.

		private static InputGestureCollection addProfileMenuItemGestures = new InputGestureCollection { new KeyGesture(Key.I, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand addProfileMenuItemCommand = new RoutedUICommand("AddProfileMenuItem", "AddProfileMenuItemCommand", typeof(LibraryCommands), addProfileMenuItemGestures);

		#endregion

		#region AddDelayCommand.

		/// <summary>
		/// Ctrl+Shift+D sits beside DisableItem's Ctrl+D.
		/// </summary>
		private static InputGestureCollection addDelayGestures = new InputGestureCollection { new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand addDelayCommand = new RoutedUICommand("AddDelay", "AddDelayCommand", typeof(LibraryCommands), addDelayGestures);

		#endregion

		#region AddRepeatCommand.

		private static InputGestureCollection addRepeatGestures = new InputGestureCollection { new KeyGesture(Key.R, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand addRepeatCommand = new RoutedUICommand("AddRepeat", "AddRepeatCommand", typeof(LibraryCommands), addRepeatGestures);

		#endregion

		#region AddDataBindingCommand.

		private static InputGestureCollection addDataBindingGestures = new InputGestureCollection { new KeyGesture(Key.B, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand addDataBindingCommand = new RoutedUICommand("AddDataBinding", "AddDataBindingCommand", typeof(LibraryCommands), addDataBindingGestures);

		#endregion

		#region Item commands.

		/// <summary>
		/// These item commands also use plain Ctrl+letter keys, so each must stay distinct from the
		/// Ctrl+Shift variants of the same letter used by the Add commands.
		/// </summary>
		private static InputGestureCollection enableItemGestures = new InputGestureCollection { new KeyGesture(Key.E, ModifierKeys.Control) };
		private static RoutedUICommand enableItemCommand = new RoutedUICommand("EnableItem", "EnableItemCommand", typeof(LibraryCommands), enableItemGestures);

		private static InputGestureCollection disableItemGestures = new InputGestureCollection { new KeyGesture(Key.D, ModifierKeys.Control) };
		private static RoutedUICommand disableItemCommand = new RoutedUICommand("DisableItem", "DisableItemCommand", typeof(LibraryCommands), disableItemGestures);

		private static InputGestureCollection editItemGestures = new InputGestureCollection { new KeyGesture(Key.T, ModifierKeys.Control) };
		private static RoutedUICommand editItemCommand = new RoutedUICommand("EditItem", "EditItemCommand", typeof(LibraryCommands), editItemGestures);

		private static InputGestureCollection enableDelayGestures = new InputGestureCollection { new KeyGesture(Key.N, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand enableDelayCommand = new RoutedUICommand("EnableDelay", "EnableDelayCommand", typeof(LibraryCommands), enableDelayGestures);

		/// <summary>
		/// MoveUp and MoveDown use Alt with the arrow keys, so plain arrow keys stay free for
		/// moving the selection.
		/// </summary>
		private static InputGestureCollection moveUpGestures = new InputGestureCollection { new KeyGesture(Key.Up, ModifierKeys.Alt) };
		private static RoutedUICommand moveUpCommand = new RoutedUICommand("MoveUp", "MoveUpCommand", typeof(LibraryCommands), moveUpGestures);

		private static InputGestureCollection moveDownGestures = new InputGestureCollection { new KeyGesture(Key.Down, ModifierKeys.Alt) };
		private static RoutedUICommand moveDownCommand = new RoutedUICommand("MoveDown", "MoveDownCommand", typeof(LibraryCommands), moveDownGestures);

		#endregion

		#endregion

		#region Closing Vectir.
		// Shared command and gestures
		private static InputGestureCollection closeVectirGestures = new InputGestureCollection { new KeyGesture(Key.F4, ModifierKeys.Alt) };
		/// <summary>
		/// The display text "Exit" differs from the command name "CloseVectirCommand"; menus show
		/// the text, while the name identifies the command. The gesture is Alt+F4.
		/// </summary>
		private static RoutedUICommand closeVectirCommand = new RoutedUICommand("Exit", "CloseVectirCommand", typeof(LibraryCommands), closeVectirGestures);

		#endregion

		#region TreeView command.
		
		// Shared command and gestures
		// Macro rename command.
		private static InputGestureCollection renameGestures = new InputGestureCollection { new KeyGesture(Key.F2, ModifierKeys.None) };
		/// <summary>
		/// F2 with ModifierKeys.None fires only when no modifier is held.
		/// </summary>
		private static RoutedUICommand renameCommand = new RoutedUICommand("Rename", "RenameCommand", typeof(LibraryCommands), renameGestures);

		#endregion
		
		/// <summary>
		/// Start uses Ctrl+F9, while RunCmnd below uses bare F9, so the Ctrl modifier alone tells
		/// the two commands apart.
		/// </summary>
		private static InputGestureCollection startMacroGestures = new InputGestureCollection { new KeyGesture(Key.F9, ModifierKeys.Control) };
		private static RoutedUICommand startMacroCommand = new RoutedUICommand("Start", "StartMacroCommand", typeof(LibraryCommands), startMacroGestures);

		/// <summary>
		/// Stop is bare F10 with no modifier.
		/// </summary>
		private static InputGestureCollection stopMacroGestures = new InputGestureCollection { new KeyGesture(Key.F10, ModifierKeys.None) };
		private static RoutedUICommand stopMacroCommand = new RoutedUICommand("Stop", "StopMacroCommand", typeof(LibraryCommands), stopMacroGestures);

		#region Show commands.

		private static InputGestureCollection exportGestures = new InputGestureCollection { new KeyGesture(Key.X, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand exportCommand = new RoutedUICommand("Export", "ExportCommand", typeof(LibraryCommands), exportGestures);

		/// <summary>
		/// Ctrl+Shift+O imports, while OptionsDialog uses Ctrl+O.
		/// </summary>
		private static InputGestureCollection importGestures = new InputGestureCollection { new KeyGesture(Key.O, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand importCommand = new RoutedUICommand("Import", "ImportCommand", typeof(LibraryCommands), importGestures);

		private static InputGestureCollection checkForUpdatesGestures = new InputGestureCollection { new KeyGesture(Key.U, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand checkForUpdatesCommand = new RoutedUICommand("CheckForUpdates", "CheckForUpdatesCommand", typeof(LibraryCommands), checkForUpdatesGestures);
		
		private static InputGestureCollection openPluginDialogGestures = new InputGestureCollection { new KeyGesture(Key.L, ModifierKeys.Control) };
		private static RoutedUICommand openPluginDialogCommand = new RoutedUICommand("OpenPluginDialog", "OpenPluginDialogCommand", typeof(LibraryCommands), openPluginDialogGestures);

		/// <summary>
		/// No gesture collection is given, so this command can only be raised through a bound
		/// element such as a button or menu item, never from the keyboard.
		/// </summary>
		private static RoutedUICommand buyNowCommand = new RoutedUICommand("BuyNow", "BuyNowCommand", typeof(LibraryCommands));

		#endregion

		#region Options commands.

		/// <summary>
		/// Ctrl+O opens options and is kept apart from Import's Ctrl+Shift+O.
		/// </summary>
		private static InputGestureCollection optionsDialogGestures = new InputGestureCollection { new KeyGesture(Key.O, ModifierKeys.Control) };
		private static RoutedUICommand optionsDialogCommand = new RoutedUICommand("OptionsDialog", "OptionsDialogCommand", typeof(LibraryCommands), optionsDialogGestures);

		private static InputGestureCollection setupPhoneOrHardwareGestures = new InputGestureCollection { new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift) };
		private static RoutedUICommand setupPhoneOrHardwareCommand = new RoutedUICommand("SetupPhoneOrHardware", "SetupPhoneOrHardwareCommand", typeof(LibraryCommands), setupPhoneOrHardwareGestures);
		#endregion
		
		/// <summary>
		/// Bare F9 runs this command; adding Ctrl gives StartMacroCommand instead.
		/// </summary>
		private static InputGestureCollection runCmndGestures = new InputGestureCollection { new KeyGesture(Key.F9, ModifierKeys.None) };
		private static RoutedUICommand runCmndCommand = new RoutedUICommand("RunCmnd", "RunCmndCommand", typeof(LibraryCommands), runCmndGestures);

		/// <summary>
		/// Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread and creates
		/// one if that thread has none. Because this is a static initializer, the value belongs to
		/// whichever thread first touches LibraryCommands.
		/// </summary>
		private static Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

		#endregion

		#region Properties (UI command exposers).
		
		// Command propery exposers (Get accessors only, forbidden to change)
		#region Help command.
		
		public static RoutedUICommand HelpCommand
		{
			// Properties have only getters, so outside code can read each command but cannot swap
			// in another instance.
			get { return helpCommand; }
		}

		#endregion

		#region MacroListView commands.

		public static RoutedUICommand AddGroupCommand
		{
			get { return addGroupCommand; }
		}

		public static RoutedUICommand AddMacroCommand
		{
			get { return addMacroCommand; }
		}

		public static RoutedUICommand AddEventCommand
		{
			get { return addEventCommand; }
		}

		/// <summary>
		/// The field is a RoutedUICommand, but the property is typed as the base RoutedCommand, so
		/// callers see no Text unless they cast.
		/// </summary>
		public static RoutedCommand AddTouchScreenEventCommand
		{
			get { return addTouchScreenEventCommand; }
		}

		public static RoutedUICommand AddRemoteProfileCommand
		{
			get { return addRemoteProfileCommand; }
		}

		public static RoutedUICommand AddProfileMenuCommand
		{
			get { return addProfileMenuCommand; }
		}

		public static RoutedUICommand AddProfileMenuItemCommand
		{
			get { return addProfileMenuItemCommand; }
		}

		public static RoutedUICommand AddDelayCommand
		{
			get { return addDelayCommand; }
		}

		public static RoutedUICommand AddRepeatCommand
		{
			get { return addRepeatCommand; }
		}

		public static RoutedUICommand AddDataBindingCommand
		{
			get { return addDataBindingCommand; }
		}

		/// <summary>
		/// Copy, Paste, Undo, Redo and Delete return the shared ApplicationCommands instances
		/// rather than new commands. A CommandBinding for ApplicationCommands.Copy therefore also
		/// handles CopyCommand, and the standard gestures come with them.
		/// </summary>
		public static RoutedUICommand CopyCommand
		{
			get { return ApplicationCommands.Copy; }
		}

		public static RoutedUICommand PasteCommand
		{
			get { return ApplicationCommands.Paste; }
		}

		public static RoutedUICommand UndoCommand
		{
			get { return ApplicationCommands.Undo; }
		}

		public static RoutedUICommand RedoCommand
		{
			get { return ApplicationCommands.Redo; }
		}

		public static RoutedUICommand DeleteCommand
		{
			get { return ApplicationCommands.Delete; }
		}

		#endregion

		#region Closing Vectir.

		public static RoutedUICommand CloseVectirCommand
		{
			get { return closeVectirCommand; }
		}

		#endregion

		#region TreeView commands.
		
		/// <summary>
		/// Returns the F2 rename command declared in the TreeView region.
		/// </summary>
		public static RoutedUICommand RenameCommand
		{
			get { return renameCommand; }
		}

		#endregion
		
		/// <summary>
		/// EnableItem, DisableItem, EditItem, EnableDelay and the two move commands are exposed
		/// here, though their fields sit inside the MacroListView region.
		/// </summary>
		public static RoutedUICommand EnableItemCommand
		{
			get { return enableItemCommand; }
		}

		public static RoutedUICommand DisableItemCommand
		{
			get { return disableItemCommand; }
		}

		public static RoutedUICommand EditItemCommand
		{
			get { return editItemCommand; }
		}

		public static RoutedUICommand EnableDelayCommand
		{
			get { return enableDelayCommand; }
		}

		public static RoutedUICommand MoveUpCommand
		{
			get { return moveUpCommand; }
		}

		public static RoutedUICommand MoveDownCommand
		{
			get { return moveDownCommand; }
		}

		/// <summary>
		/// StartMacroCommand and StopMacroCommand are separate instances, so a view binding one
		/// must bind the other too if it wants both start and stop handled.
		/// </summary>
		public static RoutedUICommand StartMacroCommand
		{
			get { return startMacroCommand; }
		}

		public static RoutedUICommand StopMacroCommand
		{
			get { return stopMacroCommand; }
		}

		public static RoutedUICommand ExportCommand
		{
			get { return exportCommand; }
		}

		public static RoutedUICommand ImportCommand
		{
			get { return importCommand; }
		}

		public static RoutedUICommand CheckForUpdatesCommand
		{
			get { return checkForUpdatesCommand; }
		}

		/// <summary>
		/// OpenPluginDialogCommand is also exposed as the base RoutedCommand despite its
		/// RoutedUICommand field.
		/// </summary>
		public static RoutedCommand OpenPluginDialogCommand
		{
			get { return openPluginDialogCommand; }
		}

		/// <summary>
		/// BuyNowCommand is typed as RoutedCommand as well, and it has no keyboard gesture.
		/// </summary>
		public static RoutedCommand BuyNowCommand
		{
			get { return buyNowCommand; }
		}

		public static RoutedUICommand OptionsDialogCommand
		{
			get { return optionsDialogCommand; }
		}

		public static RoutedUICommand SetupPhoneOrHardwareCommand
		{
			get { return setupPhoneOrHardwareCommand; }
		}

		/// <summary>
		/// Returns the bare-F9 command, the last one defined in the fields section.
		/// </summary>
		public static RoutedUICommand RunCmndCommand
		{
			get { return runCmndCommand; }
		}

		#endregion

	}
}
