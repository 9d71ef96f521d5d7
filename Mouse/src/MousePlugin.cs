/*
 * The mouse plug-in: commands that move the desktop's pointer and press its buttons through
 * MouseControl. A move goes CursorStepSize pixels a step; after AccelEnableDelay steps each further
 * step grows by CursorAcceleration percent of the step size. In the "MobilePhone" control mode a press
 * moves the pointer step after step until its key-released press comes (the host forwards those to
 * this plug-in alone, with KEY_RELEASED_FLAG in the command ID); in the "IR" mode each press is one
 * step, and the repeats of a held remote key, each within IRRepeatTime of the last, make one move.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Threading;
using VectirInterface;
using VectirInterface.RemoteProfiles;

namespace Mouse
{
    public class MousePlugin : IVectir
    {
        #region Private Data

        private const int MOVE_UP = 0;
        private const int MOVE_DOWN = 1;
        private const int MOVE_LEFT = 2;
        private const int MOVE_RIGHT = 3;
        private const int LEFT_CLICK = 10;
        private const int RIGHT_CLICK = 11;
        private const int LEFT_BUTTON_DOWN = 12;
        private const int LEFT_BUTTON_UP = 13;

        private const int StepInterval = 50;    // ms between the steps of a held phone key
        private const int IRRepeatTime = 250;   // ms within which a remote's repeat goes on with the move

        private GetSettingDelegate getSettingDelegate;
        private SaveSettingDelegate saveSettingDelegate;

        private readonly object moveLock = new object();
        private Timer moveTimer;
        private int moveCommand = -1;
        private int moveSteps;
        private DateTime lastPress;
        private int stepSize, acceleration, enableDelay;

        #endregion Private Data

        #region Plugin Lifetime

        public void Initialise()
        {
            SaveDefaultSetting("CursorAcceleration", "60");
            SaveDefaultSetting("CursorStepSize", "1");
            SaveDefaultSetting("AccelEnableDelay", "7");
            SaveDefaultSetting("ControlMode", "MobilePhone");
        }

        public void ClosePlugin()
        {
            StopMove();
        }

        public void EnablePlugin()
        {
        }

        public void DisablePlugin()
        {
        }

        #endregion Plugin Lifetime

        #region Plugin Details

        public PluginType TypeOfPlugin { get { return PluginType.System; } }

        public string PluginName { get { return "Mouse"; } }

        public string Author { get { return "Zenrimex Technology"; } }

        public DateTime ReleaseDate { get { return System.IO.File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location); } }

        public int PluginID { get { return 20003; } }

        public Image Icon
        {
            get
            {
                ResourceManager resMan = new ResourceManager("Mouse.ResourceImg", Assembly.GetExecutingAssembly());
                return (Bitmap)resMan.GetObject("mouse-48x48");
            }
        }

        public void ShowPluginDialog()
        {
            MousePluginDialog dialog = new MousePluginDialog(getSettingDelegate, new MousePluginDialog.SaveDialogSettingDelegate(OnDialogSettingChanged));
            dialog.ShowDialog();
        }

        public void OnRemoteDeviceEvent(RemoteDeviceEventArgs eventArgs)
        {
        }

        #endregion Plugin Details

        #region Binding functions

        public void BindGetSettingDelegate(GetSettingDelegate getSettingDelegate)
        {
            this.getSettingDelegate = getSettingDelegate;
        }

        public void BindSaveSettingDelegate(SaveSettingDelegate saveSettingDelegate)
        {
            this.saveSettingDelegate = saveSettingDelegate;
        }

        public void BindDeleteSettingDelegate(DeleteSettingDelegate deleteSettingDelegate)
        {
        }

        public void BindGetMessageTranslationDelegate(GetMessageTranslationDelegate getMessageTranslationDelegate)
        {
        }

        public void BindRefreshDatasinkDelegate(RefreshDatasinkDelegate refreshDatasinkDelegate)
        {
        }

        public void BindGetProfileNamesDelegate(RemoteProfile.GetProfileNamesDelegate dlgt)
        {
        }

        public void BindGetProfileDetailsDelegate(RemoteProfile.GetProfileDetailsDelegate dlgt)
        {
        }

        public void BindGetProfileDelegate(RemoteProfile.GetProfileDelegate dlgt)
        {
        }

        public void BindGetProfileDelegateL(RemoteProfile.GetProfileDelegateL dlgt)
        {
        }

        #endregion Binding functions

        #region Commands

        public List<CommandGroup> CommandGroups
        {
            get
            {
                return new List<CommandGroup>
                {
                    new CommandGroup("Pointer", new List<CommandDescriptor>
                    {
                        new CommandDescriptor(MOVE_UP, "Move Up", "Moves the pointer up", CommandType.Standard, 0),
                        new CommandDescriptor(MOVE_DOWN, "Move Down", "Moves the pointer down", CommandType.Standard, 0),
                        new CommandDescriptor(MOVE_LEFT, "Move Left", "Moves the pointer left", CommandType.Standard, 0),
                        new CommandDescriptor(MOVE_RIGHT, "Move Right", "Moves the pointer right", CommandType.Standard, 0)
                    }),
                    new CommandGroup("Buttons", new List<CommandDescriptor>
                    {
                        new CommandDescriptor(LEFT_CLICK, "Left Click", "Clicks the left button", CommandType.Standard, 300),
                        new CommandDescriptor(RIGHT_CLICK, "Right Click", "Clicks the right button", CommandType.Standard, 300),
                        new CommandDescriptor(LEFT_BUTTON_DOWN, "Left Button Down", "Presses the left button and holds it", CommandType.Standard, 300),
                        new CommandDescriptor(LEFT_BUTTON_UP, "Left Button Up", "Releases the left button", CommandType.Standard, 300)
                    })
                };
            }
        }

        public ExtendedCommand GetExtendedCommand(int commandID)
        {
            return null;
        }

        public ExtendedCommand EditExtendedCommand(int commandID, ExtendedCommand existingCommand)
        {
            return null;
        }

        public bool RunStandardCommand(int commandID)
        {
            try
            {
                if ((commandID & CommandPayload.KEY_RELEASED_FLAG) != 0)
                    StopMove();
                else if (commandID >= MOVE_UP && commandID <= MOVE_RIGHT)
                    StartMove(commandID);
                else
                    switch (commandID)
                    {
                        case LEFT_CLICK: MouseControl.LeftClick(); break;
                        case RIGHT_CLICK: MouseControl.RightClick(); break;
                        case LEFT_BUTTON_DOWN: MouseControl.LeftMouseDown(); break;
                        case LEFT_BUTTON_UP: MouseControl.LeftMouseUp(); break;
                        default: return false;
                    }
            }
            catch (Exception e)
            {
                LogMessage("Mouse plugin exception - " + e.Message, PluginLogCategory.Error);
                return false;
            }

            return true;
        }

        public bool RunExtendedCommand(int commandID, List<CommandPayload> payload)
        {
            return false;
        }

        #endregion Commands

        #region Events, Data Sources and Sinks

        public List<EventGroup> EventGroups { get { return null; } }

        public event PluginEventHandler PluginEvent;
        public event DataSourceEventHandler DataSourceEvent;
        public event PluginLogEventHandler PluginLogEvent;
        public event PluginRemoteDeviceEventHandler PluginRemoteDeviceEvent;

        public List<DataGroup> DataSourceGroups { get { return null; } }

        public List<DataGroup> DataSinkGroups { get { return null; } }

        public bool RefreshDataSource(int dataID) { return false; }

        public bool SetBooleanData(int dataID, bool data) { return false; }
        public bool SetIntegerData(int dataID, int data) { return false; }
        public bool SetIntegerList(int dataID, List<int> data) { return false; }
        public bool SetStringData(int dataID, string data) { return false; }
        public bool SetStringList(int dataID, List<string> data) { return false; }
        public bool SetImageData(int dataID, Image data) { return false; }
        public bool SetObjectData(int dataID, object dataObj) { return false; }

        #endregion Events, Data Sources and Sinks

        #region Private Functions

        /// <summary>
        /// A press reads the settings, so what the dialog saved is used from the next press on.
        /// </summary>
        private void StartMove(int commandID)
        {
            lock (moveLock)
            {
                bool heldKey = getSettingDelegate("ControlMode") == "MobilePhone";

                if (heldKey && moveTimer != null && moveCommand == commandID)
                    return;     // the key is still down

                StopMove();
                if (heldKey || commandID != moveCommand || (DateTime.Now - lastPress).TotalMilliseconds > IRRepeatTime)
                    moveSteps = 0;

                moveCommand = commandID;
                lastPress = DateTime.Now;
                stepSize = GetIntSetting("CursorStepSize", 1);
                acceleration = GetIntSetting("CursorAcceleration", 60);
                enableDelay = GetIntSetting("AccelEnableDelay", 7);

                if (heldKey)
                    moveTimer = new Timer(OnMoveTimer, null, 0, StepInterval);
                else
                    MoveStep();
            }
        }

        private void StopMove()
        {
            lock (moveLock)
            {
                if (moveTimer != null)
                {
                    moveTimer.Dispose();
                    moveTimer = null;
                }
            }
        }

        private void OnMoveTimer(object state)
        {
            lock (moveLock)
            {
                if (moveTimer != null)
                    MoveStep();
            }
        }

        private void MoveStep()
        {
            moveSteps++;
            int pixels = stepSize * (100 + acceleration * Math.Max(0, moveSteps - enableDelay)) / 100;
            Point position = System.Windows.Forms.Cursor.Position;

            switch (moveCommand)
            {
                case MOVE_UP: position.Y -= pixels; break;
                case MOVE_DOWN: position.Y += pixels; break;
                case MOVE_LEFT: position.X -= pixels; break;
                case MOVE_RIGHT: position.X += pixels; break;
            }

            MouseControl.SetCursorPosition(position.X, position.Y);
        }

        private int GetIntSetting(string key, int defaultValue)
        {
            int value;
            return int.TryParse(getSettingDelegate(key), out value) ? value : defaultValue;
        }

        private void SaveDefaultSetting(string key, string value)
        {
            if (getSettingDelegate(key) == null)
                saveSettingDelegate(key, value);
        }

        private void OnDialogSettingChanged(string key, string value)
        {
            saveSettingDelegate(key, value);
        }

        private void LogMessage(string mssg, PluginLogCategory category)
        {
            PluginLogEventHandler handler = PluginLogEvent;
            if (handler != null)
                handler(this, new PluginLogEventArgs(mssg, category));
        }

        #endregion Private Functions
    }
}
