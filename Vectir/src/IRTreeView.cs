using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;

public partial class IRTreeView
{
    public bool ShowBtnNameRequest;
    public bool CommandLimitDialogShown;
    public bool GroupLimitDialogShown;
    public byte NumCommandGroups;
    public System.Windows.Forms.TreeNode nodSelected;
    public System.Windows.Forms.TreeNode EditNode;
    public System.Windows.Forms.TreeNode[] IRParentNodeIndex;
    public System.Windows.Forms.TreeNode[,] IRChildNodeIndex;
    public IRDatabase IRDataBasePtr;
    public System.Windows.Forms.TreeView TreeViewIRGroups;
    public irShuttle.BtnNameDisplayDialog NameDsplyDlg;
    public Settings SettingsPtr;
    public OSD OSDPtr;
    public string TmpGrpName;
    public RegistryKey VctrPlgnRegKey;
    public byte[,] ItemAdditionBuffer;
    public byte NumItemAdditions;

    private byte SelectedGroup;
    private byte SelectedItem;
    private IRFiles IRFilePtr;

    // Constructor
    public IRTreeView(IRDatabase IRDBObject, IRFiles IRFileObjPtr, System.Windows.Forms.TreeView TreeViewObjPtr, Settings SettingsObjPtr, OSD OSDObjPtr)
    {
        IRFilePtr = IRFileObjPtr;
        IRDataBasePtr = IRDBObject;
        SettingsPtr = SettingsObjPtr;
        OSDPtr = OSDObjPtr;
        NumCommandGroups = 0;
        ShowBtnNameRequest = false;
        TreeViewIRGroups = TreeViewObjPtr;
        EditNode = null;
        NumItemAdditions = 0;
        ItemAdditionBuffer = new byte[20, 2];
        IRParentNodeIndex = new System.Windows.Forms.TreeNode[11];
        NameDsplyDlg = null;
        CommandLimitDialogShown = false;
        GroupLimitDialogShown = false;
    }

    public byte ItemAdditionCntr { set { NumItemAdditions = value; } }
    public byte SelectedGrp { set { SelectedGroup = value; } }
    public byte SelectedItm { set { SelectedItem = value; } }

    public void DeleteGroupItem(System.Windows.Forms.TreeNode SelectedNode)
    {
        System.Windows.Forms.TreeNode ParentGroup;
        System.Windows.Forms.TreeNode NextSibling;
        byte NumItems;
 
        ParentGroup = SelectedNode.Parent;
 
        //Change the selected node to the next or previous sibling
        if (SelectedNode.NextNode != null)
            TreeViewIRGroups.SelectedNode = SelectedNode.NextNode;
        else if (SelectedNode.PrevNode != null)
            TreeViewIRGroups.SelectedNode = SelectedNode.PrevNode;
        else TreeViewIRGroups.SelectedNode = ParentGroup;

        //Delete the item from the database
        IRDataBasePtr.DeleteNodeByTreeIndex((byte)ParentGroup.Index, (byte)SelectedNode.Index);
        
        //Decrement the number of items for the group
        NumItems = IRDataBasePtr.IRGroupData[(byte)ParentGroup.Index, 0];
        IRDataBasePtr.IRGroupData[(byte)ParentGroup.Index, 0] = (byte)(NumItems - 1);
  
        //Update the references to the next siblings and
        //decrement their node index
        nodSelected = SelectedNode.Parent;
        if (SelectedNode.NextNode != null)
        {
            NextSibling = SelectedNode.NextNode;
  
            do{
                IRNode NodeRef = IRDataBasePtr.RetrieveNodeByTreeIndex((byte)ParentGroup.Index, (byte)NextSibling.Index);
                NodeRef.IRNodeIndex--; //This is intentional
                NextSibling = NextSibling.NextNode;
  
            } while(NextSibling != null);
       }

        //Get rid of the node
        SelectedNode.Remove();

        //Update the database modified flag
        IRFilePtr.FileSaved = false; // set FileSaved to False
    }


    public void DeleteGroup(System.Windows.Forms.TreeNode SelectedNode)
    {
        if (SelectedNode.Parent != null) //Its an item
  		    SelectedNode = SelectedNode.Parent; //get the group node
        
        byte GroupNum = (byte)SelectedNode.Index;
        IRDataBasePtr.IRGroupData[GroupNum, 0] = 0;
        
        //Change selected to the next or previous sibling
        if (SelectedNode.NextNode != null) //Its got groups after it
           TreeViewIRGroups.SelectedNode = SelectedNode.NextNode;
        else if (SelectedNode.PrevNode != null) // Its at the end of the groups
            TreeViewIRGroups.SelectedNode = SelectedNode.PrevNode;
        // note: if selected node is null then there are no items to display
        
        // delete items from the group being deleted
        System.Windows.Forms.TreeNode DltItem;
        System.Windows.Forms.TreeNode NextSibling;
        
        if (SelectedNode.FirstNode != null) // the selected group has items
        {
            DltItem = SelectedNode.FirstNode;
            do{
                IRDataBasePtr.DeleteNodeByTreeIndex(GroupNum, (byte)DltItem.Index);
                DltItem = DltItem.NextNode;
            }while(DltItem != null); // repeat until every item in the group has been deleted 
        }
        // update the group indecies
        if (SelectedNode.NextNode != null) // if there are subsequent group nodes
        {
            NextSibling = SelectedNode.NextNode;
            do{
                GroupNum = (byte)NextSibling.Index;
                if (NextSibling.FirstNode != null) // if the group has items change their record node indecies
                {
                    DltItem = NextSibling.FirstNode; //use same pointers
                    do{
                        IRNode NodeRef = IRDataBasePtr.RetrieveNodeByTreeIndex(GroupNum, (byte)DltItem.Index);
                        NodeRef.IRGroupIndex--; //decrement the group index
                        DltItem = DltItem.NextNode; // update pointer
                    }while(DltItem != null);
                }
                // adjust the database data
                {
                    byte t1 = IRDataBasePtr.IRGroupData[GroupNum,0];
                    IRDataBasePtr.IRGroupData[(byte)(GroupNum-1),0] = t1;
                    byte t2 = IRDataBasePtr.IRGroupData[GroupNum,1];
                    IRDataBasePtr.IRGroupData[(byte)(GroupNum-1),1] = t2;
                }
                NextSibling = NextSibling.NextNode; //update pointer
            }while(NextSibling != null);
        }
        // adjust the database data that reflects the number of groups
        IRDataBasePtr.IRGroupData[GroupNum, 0] = 0;
        IRDataBasePtr.IRGroupData[(byte)(GroupNum + 1), 0] = 0;
        IRDataBasePtr.delete_GroupName((byte)SelectedNode.Index);
        
        NumCommandGroups = (byte)--NumCommandGroups;
        IRDataBasePtr.NumIRGroups = NumCommandGroups;
        TreeViewIRGroups.BeginUpdate();
        SelectedNode.Remove(); // delete the group node  //
        System.Windows.Forms.Cursor.Current = Cursors.Default;
        TreeViewIRGroups.EndUpdate();
        
        IRFilePtr.FileSaved = false; // set FileSaved to False
        UpdateGroupNameBuf();
    }

    public void DeleteSelectedGroup()
    {
        if (nodSelected != null)
        {
            if (nodSelected.Parent == null) //group node has been selected
                DeleteGroup(nodSelected);
            else
                DeleteGroup(nodSelected.Parent);
            nodSelected = null;
        }
    }

    public void DeleteAllGroups(System.Windows.Forms.TreeView treeViewIRGroups)
    {
        treeViewIRGroups.BeginUpdate();
        treeViewIRGroups.Nodes.Clear(); // DELETE ALL GROUP NODES  //
        // Cursor starts as Default...Cursor follows MousePosition
        System.Windows.Forms.Cursor.Current = Cursors.Default;
        treeViewIRGroups.EndUpdate();
 
        IRDataBasePtr.DeleteAllNodes();
        IRDataBasePtr.NumIRGroups = 0;
        IRDataBasePtr.IRGroupData[0, 0] = 0;
        NumCommandGroups = 0;
        IRFilePtr.FileSaved = false; // set FileSaved to False
    }

    /// <summary>
    /// ChangeGroupState() - either enable or disable a group
    /// and its contents
    /// </summary>
     public void ChangeGroupState(System.Windows.Forms.TreeNode SelectedNode, bool ItmState)
    {
        if (SelectedNode.Parent != null) //Its an item
            SelectedNode = SelectedNode.Parent; //get the group node
       
        // storing the group name and changing the tags and state
        string GroupName = IRDataBasePtr.GroupNames[SelectedNode.Index];
        if (ItmState == true)
        {
            SelectedNode.ForeColor = SystemColors.MenuText;
            SelectedNode.Text = GroupName;
        }
        else
        {
            SelectedNode.ForeColor = System.Drawing.SystemColors.GrayText;
            SelectedNode.Text = GroupName + " - Disabled";
        }
        IRDataBasePtr.IRGroupData[SelectedNode.Index, 1] = (byte)((ItmState == true) ? 1 : 0);
        IRFilePtr.FileSaved = false; // set FileSaved to False
        
        //changing the group items to match
        if (SelectedNode.FirstNode != null)
        {
            System.Windows.Forms.TreeNode TestItem = SelectedNode.FirstNode;
            do
            {
                ChangeItemState(TestItem, ItmState);
                TestItem = TestItem.NextNode;
            } while (TestItem != null);
        }
    }

    public bool GetGroupState(System.Windows.Forms.TreeNode SelectedNode)
    {
        bool GrpState;
        if (SelectedNode.Parent != null) //Its an item
            SelectedNode = SelectedNode.Parent; //get the group node
        GrpState = (IRDataBasePtr.IRGroupData[SelectedNode.Index, 1] == 1) ? true : false;
        return GrpState;
    }

    public string GetSlctdGrpName()
    {
        System.Windows.Forms.TreeNode GrpNode = nodSelected;
        if (GrpNode.Parent != null) //Its an item
            GrpNode = GrpNode.Parent; //get the group node
        return GrpNode.Text;
    }

    public void SaveItemName(System.Windows.Forms.TreeView treeViewIRGroups, System.Windows.Forms.TreeNode SelectedNode)
    {   
        System.Windows.Forms.TreeNode ParentGroup = SelectedNode.Parent;
        string t = SelectedNode.Text;
        IRDataBasePtr.RetrieveNodeByTreeIndex((byte)ParentGroup.Index, (byte)SelectedNode.Index).ItemName = t;
        IRFilePtr.FileSaved = false;   
    }

    /// <summary>
    /// SaveGroupName() -
    /// </summary>
    /// <param name="treeViewIRGroups">Handle to the main tree view IR Groups control</param>
    /// <param name="SelectedNode">The currently selected node on the main tree view IR Groups control</param>
    public void SaveGroupName(System.Windows.Forms.TreeView treeViewIRGroups, System.Windows.Forms.TreeNode SelectedNode)
    {
        int GroupNum = SelectedNode.Index;
        string tempStr = SelectedNode.Text;
        IRDataBasePtr.GroupNames[GroupNum] = tempStr; //save the modified group name
        IRFilePtr.FileSaved = false;
    }

    /// <summary>
    /// Check whether there is an item in the group with the same name
    /// </summary>
    /// <param name="TestName">The IR Item to check</param>
    /// <param name="ParentGroup">the Group Node, or child node of a group to be in</param>
    /// <returns>zero if the name is not in the group otherwise the index+1</returns>
    public byte CheckForNameInGroup(string TestName, System.Windows.Forms.TreeNode ParentGroup)
    {
        System.Windows.Forms.TreeNode ItemToTest;
        System.Windows.Forms.TreeNode TempItem;
        byte Index, FoundIndex;

        FoundIndex = 0;
        Index = 0;

        if (ParentGroup.Parent != null)
            ItemToTest = ParentGroup.Parent;
        else
            ItemToTest = ParentGroup;

        if (ItemToTest.FirstNode != null)
        {
            TempItem = ItemToTest.FirstNode;
            while (true)
            {
                IRNode IRDataEntry = IRDataBasePtr.RetrieveNodeByTreeIndex((byte)ItemToTest.Index, Index);
                Index++;
                if (String.Compare(IRDataEntry.ItemName, TestName) == 0)
                    break;
                else // sibling
                {
                    TempItem = TempItem.NextNode; ;
                    if (TempItem == null)
                        return FoundIndex;
                }
            }
            FoundIndex = Index;// plus one
        }
        
        return FoundIndex;
    }

    public void ChangeItemState(System.Windows.Forms.TreeNode SelectedNode, bool ItmState)
    {
        //first get the parent group and the child index to retrieve the IRDataEntry
        System.Windows.Forms.TreeNode ParentGroup = SelectedNode.Parent;
        IRNode IRDataEntry = IRDataBasePtr.RetrieveNodeByTreeIndex((byte)ParentGroup.Index, (byte)SelectedNode.Index);

        //now update the tree view display
        if (ItmState == false)
        { // change the properties
            SelectedNode.ForeColor = SystemColors.GrayText;
            SelectedNode.Text = IRDataEntry.ItemName + " - Disabled";
        }
        else
        {
            SelectedNode.ForeColor = SystemColors.MenuText;
            SelectedNode.Text = IRDataEntry.ItemName;
        }
        IRDataEntry.ItemState = ItmState;
        IRFilePtr.FileSaved = false; //set FileSaved to False
    }

    /// <summary>
    /// Save the ID of the add-in to the memory database.
    /// Also save the add-in name to be displayed for the event
    /// </summary>
    /// <param name="PluginID">The Plug-in ID, must be non-zero</param>
    /// <param name="PluginName">a name of the add-in</param>
    /// <param name="Type">A code to indicate the type of event</param>
    public void SavePluginID(uint PluginID, string PluginName, byte Type)
    {
        IRNode IRDataEntry;
        byte GroupNum, ItemNum;

        //first get the parent group and the child index to retrieve the IRDataEntry
        GroupNum = (byte)nodSelected.Parent.Index;
        ItemNum = (byte)nodSelected.Index;
        IRDataEntry = IRDataBasePtr.RetrieveNodeByTreeIndex(GroupNum, ItemNum);
        IRDataEntry.PluginID = PluginID; // fill in the PluginID number
        IRDataEntry.AppName = PluginName;
        IRDataEntry.ControlType = Type;
    }

    public void SavePluginCommand(CmndData CmndDataPtr)
    {
        bool ExtCmnd = true;
        IRNode IRDataEntry;
        byte GroupNum, ItemNum;

        //first get the parent group and the child index to retrieve the IRDataEntry
        GroupNum = (byte)nodSelected.Parent.Index;
        ItemNum = (byte)nodSelected.Index;
        IRDataEntry = IRDataBasePtr.RetrieveNodeByTreeIndex(GroupNum, ItemNum);
        IRDataEntry.PluginCommand = CmndDataPtr.CommandNum; // fill in the Plugin command
        IRDataEntry.CommandName = CmndDataPtr.ItemText;
        IRDataEntry.CommandText = CmndDataPtr.CommandText;
        IRDataEntry.EnableDelay = (int)CmndDataPtr.EnableDelay;
        IRDataEntry.FunctionAssigned = true;
        if (CmndDataPtr.ExtendedCmnd == ExtCmnd)
            //override the above setting for commands with additional parameters
            IRDataEntry.CommandType = (byte)IRCommandType.IRTXT_CODE;
        else
            //override the above setting for commands where not sent to plugin
            IRDataEntry.CommandType = (byte)IRCommandType.IRNON_TXT_CODE;
        IRFilePtr.FileSaved = false; // set FileSaved to False
    }

    /// <summary>
    /// Get the selection to indicate an event, an empty item to store an event
    /// or nothing is selected
    /// </summary>
    /// <returns>an enumeration value to indicate the selection type</returns>
    public int GetSelectionType()
    {
        if (nodSelected == null)
            return ((int)IRSelection.NOTHING_SELECTED);
        else
        {
            if (nodSelected.Parent == null) // a group but no event available
                return ((int)IRSelection.EMPTY_SELECTED);
            else // its an event
                return ((int)IRSelection.IRITEM_SELECTED); // yes - found a command or undef item
        }
    }

    //NR
    public void nr()
    {
        System.GC.SuppressFinalize(this);
    }
}
