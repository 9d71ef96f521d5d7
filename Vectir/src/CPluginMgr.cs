using System;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Collections;
using TorbeVan;
using irShuttle;
using Microsoft.Win32;

[Serializable]
class PluginData
{
    public string PluginName;
    public uint PluginID;
    public int IconIndex;
}
    


public partial class CPluginMgr
{
    
    public IntPtr PlgnAppObjects;
    public IntPtr PlgnSysObjects;
    public IntPtr PlgnPeriphObjects;
    public int SelectedPluginID;
    public byte SelectedPlgnType;
    public string SelectedPlgnNme;
    public string PluginFolderPath;
    public string AppPluginPath;
    public string PeriphPluginPath;
    public string SysPluginPath;
    public ArrayList PluginNames;
    public ArrayList AppPluginList;
    public ArrayList SysPluginList;
    public ArrayList PeriphPluginList;
    public ArrayList PluginIcons;
    public IRTreeView IRTreeObj;
    public IRDatabase IRDataBasePtr;
    public StatusBarMngr StatusBarMngrPtr;
    public OSD OSDObj;
    public int NumAppPlugins;
    public int NumSysPlugins;
    public int NumPeriphPlugins;
    public int EventMode;
    public int CmndGroupIndex;
    public int CmndItemIndex;
    public LearnWaitDialog LearnDialog;
    public CmndSavedDialog EventSavedDialog;
    public DuplicateEventDialog DupEventDlg;
    public bool EventsEnabled;
    protected string m_dir;
    private Timer EnableTmr;
    private const int APP_ICON_INDEX = 0;
    private const int SYS_ICON_INDEX = 1;
    private const int HARDWARE_ICON_INDEX = 2;
    private const int ICON_OFFSET = 3;
    
    public uint PluginsGetPeriphID(int PeriphListNum)
    {
        return ((PluginData)PeriphPluginList[PeriphListNum+1]).PluginID;
    }
    
    public uint PluginsGetAppID(int AppListNum)
    {
        return ((PluginData)AppPluginList[AppListNum+1]).PluginID;
    }
    
    public uint PluginsGetSystemID(int SysListNum)
    {
        return ((PluginData)SysPluginList[SysListNum+1]).PluginID;
    }
    
    public void SearchForEventData(string EventStr, uint PeriphID, bool FenravikEnabled)
    {
        bool FenravikEnabledState = true;
        
        IRNode IRDataEntry = IRDataBasePtr.RetrieveNodeByEventStr(EventStr, PeriphID);
        if (IRDataEntry != null)
        {
            if ((IRDataEntry.ItemState == FenravikEnabledState) && ((FenravikEnabled == true) || (IRDataEntry.PluginID == 5004))) 
            RunCommand(IRDataEntry); //execute the command
        }
        else
        {
            IRTreeObj.ShowBtnNameRequest = false;
        }
    }
    
    public void StoreCaptureData(string CaptureData, uint PeriphID)
    {
        IRNode IRDataEntry;
        
        //close the learn dialog if open
        if (LearnDialog != null)
        {
            LearnDialog.Close();
            LearnDialog = null;
        }
        if (EventSavedDialog == null) //signal to another thread that this dialog is about to open
        {
            //save the learned data
            IRDataEntry = IRDataBasePtr.RetrieveNodeByTreeIndex((byte)CmndGroupIndex, (byte)CmndItemIndex);
            IRDataEntry.DataString = CaptureData;
            IRDataEntry.CommandType = (byte)IRCommandType.IRRAW_CODE;
            IRDataEntry.FunctionAssigned = true;
            IRDataEntry.PluginID = PeriphID;
            
            //show that data saved by using modeless dialog
            CmndSavedDialog DataSavedDialog = new CmndSavedDialog();
            EventSavedDialog = DataSavedDialog;
            DataSavedDialog.Show();
            EventSavedDialog = null; //release the reference
            
        }
        EventMode = (int)EventType.SEND_EVENT;
    }
    
    public void StoreCaptureData(byte[] CaptureData, int DataSize, uint PeriphID)
    {
        IRNode IRDataEntry;
        
        //close the learn dialog if open
        if (LearnDialog != null)
        {
            LearnDialog.Close();
            LearnDialog = null;
        }
        if (EventSavedDialog == null) //signal to another thread that this dialog is about to open
        {
            //save the learned data
            IRDataEntry = IRDataBasePtr.RetrieveNodeByTreeIndex((byte)CmndGroupIndex, (byte)CmndItemIndex);
            IRDataEntry.NumIRBytes = (ushort)DataSize;
            IRDataEntry.DataBuffer = CaptureData;
            IRDataEntry.CommandType = (byte)IRCommandType.IRRAW_CODE;
            IRDataEntry.FunctionAssigned = true;
            IRDataEntry.PluginID = PeriphID;
            
            //show that data saved by using modeless dialog
            CmndSavedDialog DataSavedDialog = new CmndSavedDialog();
            EventSavedDialog = DataSavedDialog;
            DataSavedDialog.Show();
            EventSavedDialog = null; //release the reference
            
        }
        EventMode = (int)EventType.SEND_EVENT;
 
    }
    
    public void StoreEventData(string EventStr, uint PeriphID, string PluginName)
    {
        IRNode IRDataEntry;
        if (IRDataBasePtr.CheckForEventInGroup(EventStr, PeriphID, CmndGroupIndex) == true)
        {
            IRDataEntry = IRDataBasePtr.RetrieveNodeByTreeIndex((byte)CmndGroupIndex, (byte)CmndItemIndex);
            DateTime NewSaveNow = DateTime.Now;
            TimeSpan DiffInTime = NewSaveNow.Subtract(IRDataEntry.saveNow);
            int NumMillisec = (int)Math.Min(DiffInTime.TotalMilliseconds, int.MaxValue);
            IRDataEntry.saveNow = NewSaveNow;
            if ((NumMillisec > 1000) && (DupEventDlg == null) && (EventSavedDialog == null)) //signal to another thread that this dialog is about to open
            {
                //show that the data saved by using modeless dialog
                DuplicateEventDialog DupEvntErrDlg = new DuplicateEventDialog();
                DupEventDlg = DupEvntErrDlg;
                DupEvntErrDlg.ShowDialog();
                DupEventDlg = null; //release the reference
                EventMode = (int)EventType.STORE_EVENT;
            }
        }
        else if (EventSavedDialog == null)
        {
            //save the learned data
            IRDataEntry = IRDataBasePtr.RetrieveNodeByTreeIndex((byte)CmndGroupIndex, (byte)CmndItemIndex);
            IRDataEntry.EventString = EventStr;
            IRDataEntry.EventPlgnID = PeriphID;
            IRDataEntry.EventPluginName = PluginName;
            DateTime saveNow = DateTime.Now;
            IRDataEntry.saveNow = saveNow;
            if (EventSavedDialog == null) //signal to another thread that this dialog is about to open
            {
                EventSavedDialog = new CmndSavedDialog();
            }
            if (EventSavedDialog.Visible == false) //only if we successfully get the pointer above
            {
                EventSavedDialog.Show();
            }
            EventSavedDialog = null; //release the reference
            if (DupEventDlg != null)
            {
                DupEventDlg.Close();
                DupEventDlg.Visible = false;
                DupEventDlg = null;
            }
            
            if (LearnDialog != null)
            {
                //close the learn dialog
                LearnDialog.Close();
                LearnDialog.Visible = false;
                LearnDialog = null;
            }
            EventMode = (int)EventType.SEND_EVENT;
            EnableTmr.Interval = 2000; //shut off events for two seconds
            EnableTmr.Enabled = true;
            EnableTmr.Start();
        }
    }
    
    public void RunCommand(IRNode IRDataEntry)
    {//can be triggered by an app event receipt or clicking on an item or keyboard input
        
        uint PluginCmndTyp;
        byte mdeType;
        
        //make sure the event is not because of a rapid repeat event switch transition
        int NumMillisec;
        bool NotSucDelayState = false;
        
        DateTime NewSaveNow = DateTime.Now;
        TimeSpan DiffInTime = NewSaveNow.Subtract(IRDataEntry.saveNow);
        NumMillisec = (int)Math.Min(DiffInTime.TotalMilliseconds, int.MaxValue);
        IRDataEntry.saveNow = NewSaveNow;
        if (NumMillisec > IRDataEntry.EnableDelay)
            NotSucDelayState = true;
            
        if ((EnableTmr.Enabled == false) && (NotSucDelayState == true))
        {
            StatusBarMngrPtr.StatusBarShowCommand(IRDataEntry.ItemName);

            if (IRTreeObj.ShowBtnNameRequest == true)
            {
                OSDObj.ShowMessage(IRDataEntry.ItemName);
                IRTreeObj.ShowBtnNameRequest = false;
            }
            else
            {
                if (IRDataEntry.FunctionAssigned == true)
                {
                    if ((IRDataEntry.PluginID >= 1000) && (IRDataEntry.PluginID < 2000))
                    {
                        PluginsRunSysCmnd(IRDataEntry.PluginID, IRDataEntry.PluginCommand);
                    }
                    else if (IRDataEntry.PluginID >= 5000)
                    { // IR commands with VuPlugin ID >= 5000 are reserved for the Fenravik Application executed by the Plugin
                        if (IRDataEntry.PluginID == 5004)
                        {
                            PluginCmndTyp = IRDataEntry.PluginCommand;
                            if (PluginCmndTyp == 101)
                            {
                                IRTreeObj.ToggleGroupState(IRDataEntry.CommandText);
                            }
                            else
                            {
                                PluginsRunAppCmnd(5004, PluginCmndTyp);
                            }
                        }
                        else
                        {
                            if (IRDataEntry.CommandType == (byte)IRCommandType.IRTXT_CODE)
                            {
                                PluginsExtRunAppCmnd(IRDataEntry.PluginID, IRDataEntry.PluginCommand, IRDataEntry.CommandText);
                            }
                            else
                            {
                                PluginsRunAppCmnd(IRDataEntry.PluginID, IRDataEntry.PluginCommand);
                            }
                        }
                    }
                    else
                    { //all others are peripheral type VuPlugins
                        mdeType = IRDataEntry.CommandType;
                        if (mdeType == (byte)IRCommandType.IRRAW_CODE)
                        {
                            SendData(IRDataEntry);
                        }
                        else if (mdeType == (byte)IRCommandType.IRTXT_CODE)
                        {
                            PluginsExtRunPeriphCmnd(IRDataEntry.PluginID, IRDataEntry.PluginCommand, IRDataEntry.CommandText);
                        }
                        else
                        {
                            PluginsRunPeriphCmnd(IRDataEntry.PluginID, IRDataEntry.PluginCommand);
                        }
                    }
                }
            }
        }
        else if (NumMillisec > 1000)
        {
            StatusBarMngrPtr.ShowMessage("Cannot run command - enable delay active!", true);
        }     
    }
    
    /// <summary>
    /// Get the name of the application VUPlugin
    /// </summary>
    /// <param name="AppListNum">The index in the Application Plugins AL</param>
    /// <returns>The name of the plug-in</returns>
    public string PluginsGetAppName(int AppListNum)
    {
        return ((PluginData)AppPluginList[AppListNum+1]).PluginName;
    }
    
    /// <summary>
    /// Get the name of the system VUPlugin
    /// </summary>
    /// <param name="SysListNum">The index in the System Plugins SL</param>
    /// <returns>The name of the plug-in</returns>
    public string PluginsGetSysName(int SysListNum)
    {
        return ((PluginData)SysPluginList[SysListNum + 1]).PluginName;
    }
    
    /// <summary>
    /// Get the name of the peripheral VUPlugin
    /// </summary>
    /// <param name="PeriphListNum">The index in the Peripheral Plugins PL</param>
    /// <returns>The name of the plug-in</returns>
    public string PluginsGetPeriphName(int PeriphListNum)
    {
        return((PluginData)PeriphPluginList[PeriphListNum+1]).PluginName;
    }
    
    public void EventLearn()
    {
        if (LearnDialog == null) //signal to another thread that this dialog is about to open
        {
            LearnWaitDialog LrnDlg = new LearnWaitDialog();
            LearnDialog = LrnDlg;
            LrnDlg.Show();
        }
        EventMode = (int)EventType.STORE_EVENT; //now going to wait for the Data Capture
    }
    
    public void CheckLearnDialog()
    {
        // Check to make sure learn dialog has not been cancelled
        if (LearnDialog != null)
        {
           if (LearnDialog.DialogResult == DialogResult.Cancel)
           {
                LearnDialog.Close();
                LearnDialog = null;
                EventMode = (int)EventType.SEND_EVENT;
           }
        }
    }
    
    public int EventControlMode
    {
      get {
            return EventMode;
      }
      set{
            EventMode = value;
      }
    }
    
    public bool EventEnabledState
    {
      get {
            return EventsEnabled;
      }
      set{
            EventsEnabled = value;
      }
    }
    
    private void timer1_Tick(object sender, EventArgs e)
    {
        EnableTmr.Stop();
        EnableTmr.Enabled = false;
    }
    
}
