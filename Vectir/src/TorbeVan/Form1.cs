/*
 * Runs the main window: a left tree of groups (root nodes) with their commands (child nodes), a
 * right setup panel with a source tree, and the menus, toolbar and tray menu that act on them.
 * Handlers keep IRTree.nodSelected in step with the tree view's selection, then pick menus and
 * enable entries by whether a group or a command is selected. Copy and paste go through IRDataB,
 * which holds the copied command or group; pasting rebuilds tree nodes through IRTree and adds the
 * matching nodes to IRDataB, addressed by (group index, item index) tree positions. The
 * IRCommsTimer tick polls flags that MessageManager sets from WndProc: a toggle request, a learn
 * request that adds a captured command (with an overwrite dialog spanning several ticks), and
 * buffered input events for PluginManager. The setup radio buttons store SetupMode 0, 1 or 2,
 * which decides what counts as a valid destination before the Setup button is enabled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using System.IO;
using IVectir;
using TorbeVan;
using irShuttle;

namespace TorbeVan
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		public bool PowerupFlag=false;
		/// <summary>
		/// Form1_Resize rebuilds both trees and lays out the panels only once this is true.
		/// </summary>
		public bool FormLoadedFlag=false;
		/// <summary>
		/// Written by Form1_Resize on maximise or normal size; TrayRestore reads it to bring the
		/// window back in the same state.
		/// </summary>
		public bool FormMaximised=false;
		/// <summary>
		/// True only while EditPaste runs; ChildCntxMenuEnableDisable does nothing while it is set,
		/// so pasting does not reset the command context menu.
		/// </summary>
		public bool PasteActive=false;
		/// <summary>
		/// Set by the KeyDown handler for the Up and Down arrows and cleared in AfterSelect, which
		/// refreshes the command Enable/Disable entries only when the selection moved by keyboard.
		/// </summary>
		public bool NodeChangeFromKeys=false;

        public byte IRCommand;
        public byte SetupTabIndex;

        //External class objects
        public IRTreeView IRTree;
        /// <summary>
        /// Command data addressed by tree position: RetrieveNodeByTreeIndex takes a group's root
        /// index and an item's child index, so tree order and database order must stay matched. It
        /// also holds the copy buffer (CopiedItem, CopyGroupSize, CopyGroupState).
        /// </summary>
        public IRDatabase IRDataB;
        public StatusBarMngr StatusBarManager;
        public irSMessageMngr MessageManager;
        public string DfltFileName;
        /// <summary>
        /// Non-null while a duplicate-name answer is pending; the timer tick uses it as state
        /// across ticks and skips input-event processing while it is set.
        /// </summary>
        public irSItemOverwiteDialog ItemOverwriteDlg = null;
        public CmndSavedDialog CmndSavedDlg = null;
        public IRFiles IRFile;
        public Settings VectirSettings;

        public OSD OSDObj;
		/// <summary>
		/// Holds the setup tree's selected node, whether a source is chosen, and the target group
		/// node used by the Setup button.
		/// </summary>
		public SetupControl SetupCntrl;

		public HPanel SetupHdr;
		public HPanel CmndHdr;
		private System.Windows.Forms.MenuItem menuTrayRestore;
		private System.Windows.Forms.MenuItem menuItem9;
		public System.Windows.Forms.NotifyIcon irSTrayIcon;
		public System.Windows.Forms.ContextMenu cntxtMenuTray;
        public System.Windows.Forms.MenuItem menuTrayEnable;
        public System.Windows.Forms.MenuItem menuTrayDisable;
		public System.Windows.Forms.MenuItem menuTrayExit;
		public System.Windows.Forms.MenuItem menuItem19;
        /// <summary>
        /// Read by the timer tick to choose between enabling and disabling on a toggle request, and
        /// passed to PluginManager.GetInputData with each batch of buffered events.
        /// </summary>
        private bool VectirEnabled;
        private SplashScreen Splash;
		private System.Windows.Forms.RadioButton radioBtnAddGrp;
		private System.Windows.Forms.RadioButton radioBtnAddCmnd;
		private System.Windows.Forms.ImageList imageListCmndSetup;
		private System.Windows.Forms.MenuItem ToolsMenuRun;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Label lblDest;
		private System.Windows.Forms.Label lblSrc;
		private System.Windows.Forms.GroupBox grpBxSetupMode;
		private System.Windows.Forms.RadioButton radioBtnNewGrp;
		private System.Windows.Forms.Label lblSelection;
		private System.Windows.Forms.Label lblCmndSrc;
		private System.Windows.Forms.CheckBox chkBxLrnSetup;
		private System.Windows.Forms.Button btnSetup;
		private System.Windows.Forms.TreeView treeViewSetup;
		private System.Windows.Forms.ToolBarButton toolBarTestCmnd;
		private System.Windows.Forms.ToolBarButton toolBarOnOff;
		private System.Windows.Forms.Panel panelSetup;
		private System.Windows.Forms.Panel panelCmnds;

		private System.Windows.Forms.MenuItem FileMenuDisable;
		private System.Windows.Forms.MenuItem FileMenuEnable;
		private System.Windows.Forms.Timer UITimer;
		private System.Windows.Forms.MenuItem ToolsMenuSettings;
		private System.Windows.Forms.ToolBarButton toolBarNewGroup;
		private System.Windows.Forms.ToolBarButton toolBarNewItem;

		private System.Windows.Forms.MenuItem EditMenuCopy;
		private System.Windows.Forms.MenuItem EditMenuPaste;
		private System.Windows.Forms.MenuItem EditMenuDelete;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.MenuItem EditMenuRename;
		private System.Windows.Forms.MenuItem FileMenuImport;
		private System.Windows.Forms.MenuItem FileMenuExport;


		private System.Windows.Forms.ContextMenu contextMenu3;
		private System.Windows.Forms.MenuItem mnuItmNewGrp;
		private System.Windows.Forms.MenuItem mnuItmPasteGrp;
        private MenuItem menuCopyBtn;
        private MenuItem menuPasteBtn;

        private CPluginMgr PluginManager;
		private IR IRInterface;
		private irSRegistry irRegistry;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem17;
        private MenuItem menuItem7;
        private System.Windows.Forms.MainMenu FileMenu;
        private System.Windows.Forms.MenuItem EditMenu;
        private System.Windows.Forms.MenuItem HelpMenuIndex;
        private System.Windows.Forms.MenuItem HelpMenuAbout;
        private System.Windows.Forms.MenuItem HelpMenu;
        private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ToolBarButton toolBarNew;
        private ToolBarButton toolBarButton1;
        private StatusBarPanel statusBarPanelConnection;
        private StatusBarPanel statusBarPnlMessages;
        private System.Windows.Forms.TreeView treeViewIRGroups;
        private System.Windows.Forms.ImageList imageListToolbar;
		private System.Windows.Forms.ImageList imageListTreeView;
		private System.Windows.Forms.MenuItem menuItem13;
        private System.Windows.Forms.MenuItem FileMenuExit;
		private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem EditMenuAddGrp;
        private System.Windows.Forms.MenuItem EditMenuAddItm;
        private System.Windows.Forms.StatusBar IRStatusBar;
        private System.Windows.Forms.Timer IRCommsTimer;
        public System.Windows.Forms.ContextMenu contextMenu1;
        private System.Windows.Forms.MenuItem CntxtMenuLearn;
        private System.Windows.Forms.MenuItem CntxtMenuProperties;
        private System.Windows.Forms.MenuItem CntxtMenuDelete;
        public System.Windows.Forms.ContextMenu contextMenu2;
        private System.Windows.Forms.MenuItem CntxtMenu2RenameGrp;
        private System.Windows.Forms.MenuItem CntxtMenu2AddBtn;
        private System.Windows.Forms.MenuItem CntxtMenu2EnableGrp;
        private System.Windows.Forms.MenuItem CntxtMenu2DisableGrp;
        private System.Windows.Forms.MenuItem CntxtMenu2CopyGrp;
        private System.Windows.Forms.MenuItem CntxtMenu2DeleteGrp;
        private System.Windows.Forms.MenuItem menuItem15;
        private System.Windows.Forms.MenuItem menuItem16;
        private System.Windows.Forms.MenuItem CntxtMenuEnable;
        private System.Windows.Forms.MenuItem CntxtMenuDisable;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private MenuItem CntxtMenu2ExpandView;
        private MenuItem CntxtMenu2CollapseView;
        private MenuItem menuItem12;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// LED images for the connection panel of the status bar; SetStatusBarIcon picks the on
        /// icon for state 0 and the off icon otherwise.
        /// </summary>
        private Icon ToolBarIconLedOn;
        private Icon ToolBarIconLedOff;
        private Bitmap ToolBarBmpLedOn;
        private Bitmap ToolBarBmpLedOff;

        /// <summary>
        /// Win32 tree-view message that returns the handle of the label edit box; EM_SETLIMITTEXT
        /// then caps how many characters that edit box accepts.
        /// </summary>
        private const uint TVM_GETEDITCONTROL = 0x110F;
        private const uint EM_SETLIMITTEXT = 0xC5;

        /// <summary>
        /// Used only by the BeforeLabelEdit handler to reach the tree's edit box and limit the
        /// rename length.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Every window message goes to MessageManager.ProcessMessage first; a result of 0 hands it
        /// on to the default form handling, any other result means the message was consumed there.
        /// </summary>
        [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            if (MessageManager.ProcessMessage(ref m) == 0)
            {
                base.WndProc(ref m);
            }
        }
 

	    // Clean up any resources being used.
	    protected override void Dispose(bool disposing)
	    {
		    // Only managed components in the designer container are released here; the tray icon
		    // is disposed separately in the Closed handler.
		    if(disposing)
		    {
			    if (components != null)
			    {
				    components.Dispose();
			    }
		    }
		    base.Dispose(disposing);
	    }


        public void ChangeReceiverState(byte State)
        {
        }

        /// <summary>
        /// Appends a copied command to the group holding the current selection: the selection
        /// itself if it is a group, or its parent if it is a command. The new item index is the
        /// group's current child count, so a group at index 2 with 3 commands gives IRGroupIndex 2
        /// and IRNodeIndex 3. Precondition: IRTree.nodSelected is not null.
        /// </summary>
        public void PasteGroupItem(IRNode PasteNode)
        {
            TreeNode GroupNode;
            byte GroupIndex;
            byte NodeIndex;

            if (IRTree.nodSelected.Parent != null)
            {
                GroupNode = IRTree.nodSelected.Parent;
            }
            else
            {
                GroupNode = IRTree.nodSelected;
            }

            GroupIndex = (byte)GroupNode.Index;
            NodeIndex = (byte)GroupNode.Nodes.Count;

            PasteNode.IRGroupIndex = GroupIndex;
            PasteNode.IRNodeIndex = NodeIndex;

            // The check below reads IRTree.nodSelected after AddGroupItem; when its text differs
            // from the requested name, the stored name follows the tree text so the tree and the
            // database hold the same name.
            IRTree.AddGroupItem(PasteNode.ItemName, GroupNode, false);
            if (IRTree.nodSelected.Text != PasteNode.ItemName)
            {
                PasteNode.ItemName = IRTree.nodSelected.Text;
            }

            // Added only after the name has been settled, so the database entry carries the final
            // name.
            IRDataB.AddNode(PasteNode);

            // A command copied while disabled is shown disabled in the tree as well; an enabled
            // one keeps the tree's default state.
            if (PasteNode.ItemState == false)
            {
                IRTree.ChangeItemState(IRTree.nodSelected, false);
            }
        }

        /// <summary>
        /// Stores the selected command in IRDataB's copy buffer and enables the command-menu Paste
        /// entry. Precondition: the selection is a command, because its parent's index is read as
        /// the group index.
        /// </summary>
        public void CopyCommandItem()
        {
            IRNode CopyNode;
            byte GroupIndex;
            byte NodeIndex;

            GroupIndex = (byte)IRTree.nodSelected.Parent.Index;
            NodeIndex = (byte)IRTree.nodSelected.Index;
           
            menuPasteBtn.Enabled = true;

            CopyNode = IRDataB.RetrieveNodeByTreeIndex(GroupIndex, NodeIndex);
            IRDataB.CopyNode(CopyNode);
        }
		
        /// <summary>
        /// Captures the selected group into IRDataB: its name, its item count, its enabled state,
        /// and a copy of every command in order at its own position. Finally enables Paste Group on
        /// the background menu. nodSelected's own index is used as the group index, so the
        /// selection is treated as a group node.
        /// </summary>
        public void CopyCommandGroup()
        {
            int i;
            byte GroupIndex = (byte)IRTree.nodSelected.Index;
            IRDataB.SaveCopyGrpNme(IRDataB.GroupNames[GroupIndex]);
            byte Index;
            IRNode TempNode;
            byte NumItemsInGrp = (byte)IRTree.nodSelected.Nodes.Count;

            IRDataB.CopyGroupSize = NumItemsInGrp;
            // The group's enabled flag is read from column 1 of IRGroupData; 1 means enabled, 0
            // disabled, and any other value leaves CopyGroupState as it was.
            if (IRDataB.IRGroupData[GroupIndex, 1] == 1)
            {
                IRDataB.CopyGroupState = true;
            }
            else if (IRDataB.IRGroupData[GroupIndex, 1] == 0)
            {
                IRDataB.CopyGroupState = false;
            }
            for (i = 0; i < IRTree.nodSelected.Nodes.Count; i++) //Capture. Each group create an array of nodes containing copies of each item in the group. When paste the group, paste each of the items to the group.
            {
                Index = (byte)i;
                TempNode = IRDataB.RetrieveNodeByTreeIndex(GroupIndex, Index);
                IRDataB.BuildCopyGroup(TempNode, Index);
            }

            mnuItmPasteGrp.Enabled = true;
        }

        /// <summary>
        /// Recreates the copied group under its saved name, applies its saved enabled state, then
        /// pastes each saved command into it. PasteGroupItem resolves its target group from
        /// nodSelected, whether that is the group or one of its commands, so every item lands in
        /// the new group while the selection stays inside it.
        /// </summary>
        public void PasteGroup()
        {
            int i;
            int iMax;

            byte NumItemsInGrp = IRDataB.CopyGroupSize;

            IRTree.AddCommandGroup(IRDataB.GetCopyGrpNme());

            // If the new group's creation left a child selected, step up so the state change
            // applies to the group itself.
            if (IRTree.nodSelected.Parent != null)
            {
                IRTree.nodSelected = IRTree.nodSelected.Parent;
            }

            IRTree.ChangeGroupState(IRTree.nodSelected, IRDataB.CopyGroupState);

            // A copied group with zero commands produces an empty group; the count comes from
            // CopyGroupSize set at copy time, not from the tree.
            for (i = 0, iMax = NumItemsInGrp; i < iMax; i++)
            {
                PasteGroupItem(IRDataB.GetCopyGrpNode((byte)i));
            }
        }

        /// <summary>
        /// Dispatches on IRDataB.CopiedItem: 2 pastes a single command, 1 pastes a whole group, any
        /// other value does nothing. With no selection only a group can be pasted, since a command
        /// needs a group to go into.
        /// </summary>
        public void EditPaste()
        {
            PasteActive = true;

            if (IRTree.nodSelected != null)
            {
                switch (IRDataB.CopiedItem)
                {
                    case 2:
                        PasteGroupItem(IRDataB.GetCopiedNode());
                        break;
                    case 1:
                        PasteGroup();
                        break;
                }
            }
            else
            {
                if (IRDataB.CopiedItem == 1)
                {
                    PasteGroup();
                }
            }

            PasteActive = false;
        }

        /// <summary>
        /// LabelEdit is only switched on for this edit; the AfterLabelEdit handler switches it off
        /// again, so ordinary clicks do not start renaming.
        /// </summary>
        public void EditRename()
        {
            if (IRTree.nodSelected != null)
            {
                treeViewIRGroups.LabelEdit = true;
                IRTree.nodSelected.BeginEdit();
            }
        }

        /// <summary>
        /// Acts only on groups. BeginUpdate and EndUpdate wrap the expansion so the tree repaints
        /// once, and the Expand and Collapse menu entries are swapped so only the useful one is
        /// enabled.
        /// </summary>
        public void EditExpandView()
        {
            if (IRTree.nodSelected != null)
            {
                if (IRTree.nodSelected.Parent == null)
                {
                    treeViewIRGroups.BeginUpdate();
                    IRTree.nodSelected.ExpandAll();
                    CntxtMenu2ExpandView.Enabled = false;
                    CntxtMenu2CollapseView.Enabled = true;
                    treeViewIRGroups.EndUpdate();
                }
            }
        }

        public void EditCollapseView()
        {
            if (IRTree.nodSelected != null)
            {
                if (IRTree.nodSelected.Parent == null)
                {
                    treeViewIRGroups.BeginUpdate();
                    IRTree.nodSelected.Collapse();
                    // Image 0 in the tree's image list is the folder image, so the collapsed group
                    // shows the folder icon when selected.
                    IRTree.nodSelected.SelectedImageIndex = 0;
                    CntxtMenu2ExpandView.Enabled = true;
                    CntxtMenu2CollapseView.Enabled = false;
                    treeViewIRGroups.EndUpdate();
                }
            }
        }

        /// <summary>
        /// BtnIndex is the clicked button's position in toolBar1.Buttons: 0 toggles events, 1 adds
        /// a group, 2 adds a command, 3 runs the selected command and 4 opens settings. Any other
        /// index is ignored.
        /// </summary>
        public void ToolbarClick(byte BtnIndex)
        {
            const bool EVENTS_ENABLED = true;

            switch (BtnIndex)
            { 
                //Events On/Off
                case 0:
                    // The toggle follows PluginManager.EventsEnabled, so the button always flips
                    // the current state rather than forcing one.
                    if (PluginManager.EventsEnabled == EVENTS_ENABLED)
                    {
                        DisableVectir();
                    }
                    else
                    {
                        EnableVectir();
                    }
                    break;
                //New Group
                case 1:
                    AddGroupCommand();
                    break; 
                //New Cmnd
                case 2:
                    AddItemCommand();
                    break;
                //Run Cmnd
                case 3:
                    RunCommand();
                    break;
                //Settings
                case 4:
                    VectirSettings.ShowSettingsDlg();
                    break;
            }
        }

        public void SetStatusBarIcon(byte DisplayIcon)
        {   
            if (DisplayIcon == 0)
            {
                statusBarPanelConnection.Icon = ToolBarIconLedOn;
            }
            else
            {
                statusBarPanelConnection.Icon = ToolBarIconLedOff;
            }
        }
        
        /// <summary>
        /// Shows the selected command's stored name, taken from IRDataB rather than from the tree
        /// text. Precondition: the selection is a command, since its parent's index is read.
        /// </summary>
        public void ShowCommandSelection()
        {
            IRNode SelectedNode;
            byte GroupIndex;
            byte NodeIndex;

            GroupIndex = (byte)IRTree.nodSelected.Parent.Index;
            NodeIndex = (byte)IRTree.nodSelected.Index;

            SelectedNode = IRDataB.RetrieveNodeByTreeIndex(GroupIndex, NodeIndex);
            lblSelection.Text = SelectedNode.ItemName;
        }
        public void ClearSelectionText()
        {
            lblSelection.Text = "";
        }

        /// <summary>
        /// Brings the setup controls in line with the saved settings. Setting a radio button's
        /// Checked raises its CheckedChanged handler, which writes SetupMode back and may change
        /// lblSelection; the label text assigned here comes afterwards and replaces it. A SetupMode
        /// outside 0 to 2 leaves the radio buttons untouched.
        /// </summary>
        public void InitSetupTab()
        {
            //Update the learn on setup checkbox
            if (VectirSettings.LearnOnSetup == true)
            {
                chkBxLrnSetup.CheckState = CheckState.Checked;
            }
            else
            {
                chkBxLrnSetup.CheckState = CheckState.Unchecked;
            }

            //Initialize the setup mode settings
            switch (VectirSettings.SetupMode)
            {
                case (byte)0:
                    radioBtnNewGrp.Checked = true;
                    lblSelection.Text = "[New Group]";
                    break;
                case (byte)1:
                    radioBtnAddGrp.Checked = true;
                    lblSelection.Text = "None - Select from command list";
                    break;
                case (byte)2:
                    radioBtnAddCmnd.Checked = true;
                    lblSelection.Text = "None - Select from command list";
                    break;
            }
        }

        public void SetNewGroupText()
        {
            lblSelection.Text = "[New Group]";
        }

        /// <summary>
        /// Lays out the two panels: ResizeType 0 does a full layout after a window resize, and 1
        /// refits the setup panel after the splitter moves. Heights follow the form height; at the
        /// minimum height of 580 the setup panel becomes 464 and the command tree 444, and in full
        /// layout the setup tree becomes 244.
        /// </summary>
        public void SizePanels(byte ResizeType)
        {
            int PanelWidth;
            int ParentWidth;
            int SplitterWidth;
            int panelLeft;
            int formHeight;

            // Clear the ui.
            panelSetup.Visible = false;

            formHeight = Height;
            PanelWidth = panelCmnds.Width;
            ParentWidth = Width;
            SplitterWidth = splitter1.Width;
            panelLeft = ParentWidth - SplitterWidth;
            
            //Build the application panels based on size of window
            panelSetup.Height = formHeight - 116;
            treeViewIRGroups.Height = formHeight - 136;

            // Example with Width 636, splitter 4 and setup panel 304: the command panel becomes
            // 636 - 4 - 304 - 5 = 323 wide, its tree 322, and the setup panel starts at x 327.
            if (ResizeType == 0)
            {
                if (WindowState == FormWindowState.Normal)
                {
                    IRStatusBar.SizingGrip = true;
                    // Only in the normal window state is the setup panel's width capped at 400; a
                    // maximised window keeps whatever width it has.
                    if (panelSetup.Width > 400)
                    {
                        panelSetup.Width = 400; //max setup panel width is 400
                    }
                }
                else if (WindowState == FormWindowState.Maximized)
                {
                    IRStatusBar.SizingGrip = false;
                }
                
                // Set the cmnd and setup panels to fill the width of the window.
                panelCmnds.Width = panelLeft - panelSetup.Width - 5;
                treeViewIRGroups.Width = panelCmnds.Width - 1;

                Point setupLocation = new Point(panelCmnds.Width + SplitterWidth, 32);
                panelSetup.Location = setupLocation;

                // The controls below the setup tree hang off its bottom edge: with the tree at y
                // 19 and 244 high, SetupTopHeight is 263, so the Setup button goes to 274, the
                // source labels to 311, the destination labels to 335 and the mode group box to
                // 363.
                treeViewSetup.Height = formHeight - 336;
                int SetupTopHeight = treeViewSetup.Height;

                // Move the setup global controls.
                SetupTopHeight += treeViewSetup.Location.Y;
                Point spBtnLocation = btnSetup.Location;
                spBtnLocation.Y = SetupTopHeight+11;
                btnSetup.Location = spBtnLocation;
                Point spLearnLocation = chkBxLrnSetup.Location;
                spLearnLocation.Y = SetupTopHeight + 12;
                chkBxLrnSetup.Location = spLearnLocation;
                Point spDestLocation = lblDest.Location;
                spDestLocation.Y = SetupTopHeight + 72;
                lblDest.Location = spDestLocation;
                Point spSelLocation = lblSelection.Location;
                spSelLocation.Y = SetupTopHeight + 72;
                lblSelection.Location = spSelLocation;
                Point spSrcLocation = lblSrc.Location;
                spSrcLocation.Y = SetupTopHeight +48;
                lblSrc.Location = spSrcLocation;
                Point spCSrcLocation = lblCmndSrc.Location;
                spCSrcLocation.Y = SetupTopHeight + 48;
                lblCmndSrc.Location = spCSrcLocation;
                Point spGBxLocation = grpBxSetupMode.Location;
                spGBxLocation.Y = SetupTopHeight + 100;
                grpBxSetupMode.Location = spGBxLocation;
            }
            else if (ResizeType == 1)
            {
                Point setupLocation = new Point(SplitterWidth+PanelWidth,32);
                panelSetup.Location = setupLocation;
                panelSetup.Width = ParentWidth - SplitterWidth - PanelWidth - 5;
                treeViewSetup.Width = ParentWidth - SplitterWidth - PanelWidth - 5 - 1;
                grpBxSetupMode.Width = ParentWidth - SplitterWidth - PanelWidth - 5 - 14;
                treeViewIRGroups.Width = PanelWidth - 1;
            }

            panelSetup.Visible = true;
        }

        /// <summary>
        /// Runs from the tray icon's double-click and the tray Restore entry, and only acts when
        /// the window is minimised. Both trees are emptied first and are filled again by the Resize
        /// handler that the WindowState change triggers; the window returns maximised if
        /// FormMaximised was set when it was last resized.
        /// </summary>
        public void TrayRestore(System.Object sender, System.EventArgs e)
        {
            const bool RESTORE_FORM = true;

            if (WindowState == FormWindowState.Minimized)
            {
                treeViewIRGroups.Nodes.Clear();
                treeViewSetup.Nodes.Clear();
                ShowInTaskbar = true;
                if (FormMaximised == RESTORE_FORM)
                {
                    WindowState = FormWindowState.Maximized;
                }
                else
                {
                    WindowState = FormWindowState.Normal;
                }
            }
        }

	    #region Windows Form Designer generated code

	    /// <summary>
	    /// Required method for Designer support - do not modify
	    /// the contents of this method with the code editor.
	    /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            FileMenu = new MainMenu(this.components);
            menuItem1 = new MenuItem();
            FileMenuEnable = new MenuItem();
            FileMenuDisable = new MenuItem();
            menuItem3 = new MenuItem();
            FileMenuImport = new MenuItem();
            FileMenuExport = new MenuItem();
            menuItem7 = new MenuItem();
            FileMenuExit = new MenuItem();
            EditMenu = new MenuItem();
            EditMenuCopy = new MenuItem();
            EditMenuPaste = new MenuItem();
            EditMenuDelete = new MenuItem();
            EditMenuRename = new MenuItem();
            menuItem14 = new MenuItem();
            EditMenuAddGrp = new MenuItem();
            EditMenuAddItm = new MenuItem();
            menuItem13 = new MenuItem();
            ToolsMenuRun = new MenuItem();
            menuItem17 = new MenuItem();
            ToolsMenuSettings = new MenuItem();
            HelpMenu = new MenuItem();
            HelpMenuIndex = new MenuItem();
            menuItem8 = new MenuItem();
            HelpMenuAbout = new MenuItem();
            toolBar1 = new ToolBar();
            toolBarOnOff = new ToolBarButton();
            toolBarNewGroup = new ToolBarButton();
            toolBarNewItem = new ToolBarButton();
            toolBarTestCmnd = new ToolBarButton();
            imageListToolbar = new ImageList(this.components);
            toolBarNew = new ToolBarButton();
            toolBarButton1 = new ToolBarButton();
            IRStatusBar = new StatusBar();
            statusBarPnlMessages = new StatusBarPanel();
            statusBarPanelConnection = new StatusBarPanel();
            treeViewIRGroups = new TreeView();
            contextMenu2 = new ContextMenu();
            CntxtMenu2AddBtn = new MenuItem();
            menuItem16 = new MenuItem();
            CntxtMenu2EnableGrp = new MenuItem();
            CntxtMenu2DisableGrp = new MenuItem();
            menuItem15 = new MenuItem();
            CntxtMenu2ExpandView = new MenuItem();
            CntxtMenu2CollapseView = new MenuItem();
            menuItem12 = new MenuItem();
            CntxtMenu2RenameGrp = new MenuItem();
            CntxtMenu2CopyGrp = new MenuItem();
            menuPasteBtn = new MenuItem();
            CntxtMenu2DeleteGrp = new MenuItem();
            imageListTreeView = new ImageList(this.components);
            IRCommsTimer = new Timer(this.components);
            contextMenu1 = new ContextMenu();
            CntxtMenuLearn = new MenuItem();
            menuItem4 = new MenuItem();
            CntxtMenuEnable = new MenuItem();
            CntxtMenuDisable = new MenuItem();
            CntxtMenuProperties = new MenuItem();
            menuItem5 = new MenuItem();
            menuItem2 = new MenuItem();
            menuCopyBtn = new MenuItem();
            CntxtMenuDelete = new MenuItem();
            irSTrayIcon = new NotifyIcon(this.components);
            cntxtMenuTray = new ContextMenu();
            menuTrayRestore = new MenuItem();
            menuItem9 = new MenuItem();
            menuTrayEnable = new MenuItem();
            menuTrayDisable = new MenuItem();
            menuItem19 = new MenuItem();
            menuTrayExit = new MenuItem();
            contextMenu3 = new ContextMenu();
            mnuItmNewGrp = new MenuItem();
            mnuItmPasteGrp = new MenuItem();
            UITimer = new Timer(this.components);
            imageListCmndSetup = new ImageList(this.components);
            panelSetup = new Panel();
            lblDest = new Label();
            lblSrc = new Label();
            treeViewSetup = new TreeView();
            grpBxSetupMode = new GroupBox();
            radioBtnAddCmnd = new RadioButton();
            radioBtnAddGrp = new RadioButton();
            radioBtnNewGrp = new RadioButton();
            lblSelection = new Label();
            lblCmndSrc = new Label();
            chkBxLrnSetup = new CheckBox();
            btnSetup = new Button();
            panelCmnds = new Panel();
            splitter1 = new Splitter();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPnlMessages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelConnection)).BeginInit();
            this.panelSetup.SuspendLayout();
            this.grpBxSetupMode.SuspendLayout();
            this.panelCmnds.SuspendLayout();
            this.SuspendLayout();
            // 
            // FileMenu
            // 
            this.FileMenu.MenuItems.AddRange(new MenuItem[] {
            this.menuItem1,
            this.EditMenu,
            this.menuItem13,
            this.HelpMenu});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new MenuItem[] {
            this.FileMenuEnable,
            this.FileMenuDisable,
            this.menuItem3,
            this.FileMenuImport,
            this.FileMenuExport,
            this.menuItem7,
            this.FileMenuExit});
            this.menuItem1.Shortcut = Shortcut.CtrlF;
            this.menuItem1.Text = "&File";
            // 
            // FileMenuEnable
            // 
            this.FileMenuEnable.Index = 0;
            this.FileMenuEnable.Shortcut = Shortcut.F5;
            this.FileMenuEnable.Text = "&Enable Vectir";
            this.FileMenuEnable.Click += new System.EventHandler(this.FileMenuEnable_Click);
            // 
            // FileMenuDisable
            // 
            this.FileMenuDisable.Enabled = false;
            this.FileMenuDisable.Index = 1;
            this.FileMenuDisable.Shortcut = Shortcut.F6;
            this.FileMenuDisable.Text = "&Disable Vectir";
            this.FileMenuDisable.Click += new System.EventHandler(this.FileMenuDisable_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            this.menuItem3.Text = "-";
            // 
            // FileMenuImport
            // 
            this.FileMenuImport.Index = 3;
            this.FileMenuImport.Text = "&Import...";
            this.FileMenuImport.Click += new System.EventHandler(this.FileMenuImport_Click);
            // 
            // FileMenuExport
            // 
            this.FileMenuExport.Index = 4;
            this.FileMenuExport.Text = "Ex&port...";
            this.FileMenuExport.Click += new System.EventHandler(this.FileMenuExport_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 5;
            this.menuItem7.Text = "-";
            // 
            // FileMenuExit
            // 
            this.FileMenuExit.Index = 6;
            this.FileMenuExit.Text = "E&xit ";
            this.FileMenuExit.Click += new System.EventHandler(this.FileMenuExit_Click);
            // 
            // EditMenu
            // 
            this.EditMenu.Index = 1;
            this.EditMenu.MenuItems.AddRange(new MenuItem[] {
            this.EditMenuCopy,
            this.EditMenuPaste,
            this.EditMenuDelete,
            this.EditMenuRename,
            this.menuItem14,
            this.EditMenuAddGrp,
            this.EditMenuAddItm});
            this.EditMenu.Shortcut = Shortcut.CtrlE;
            this.EditMenu.Text = "&Edit";
            this.EditMenu.Popup += new System.EventHandler(this.EditMenu_Popup);
            // 
            // EditMenuCopy
            // 
            this.EditMenuCopy.Index = 0;
            this.EditMenuCopy.Shortcut = Shortcut.CtrlC;
            this.EditMenuCopy.Text = "Copy";
            this.EditMenuCopy.Click += new System.EventHandler(this.EditMenuCopy_Click);
            // 
            // EditMenuPaste
            // 
            this.EditMenuPaste.Index = 1;
            this.EditMenuPaste.Shortcut = Shortcut.CtrlV;
            this.EditMenuPaste.Text = "Paste";
            this.EditMenuPaste.Click += new System.EventHandler(this.EditMenuPaste_Click);
            // 
            // EditMenuDelete
            // 
            this.EditMenuDelete.Index = 2;
            this.EditMenuDelete.Shortcut = Shortcut.CtrlDel;
            this.EditMenuDelete.Text = "Delete";
            this.EditMenuDelete.Click += new System.EventHandler(this.EditMenuDelete_Click);
            // 
            // EditMenuRename
            // 
            this.EditMenuRename.Index = 3;
            this.EditMenuRename.Shortcut = Shortcut.F2;
            this.EditMenuRename.Text = "Rename";
            this.EditMenuRename.Click += new System.EventHandler(this.EditMenuRename_Click);
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 4;
            this.menuItem14.Text = "-";
            // 
            // EditMenuAddGrp
            // 
            this.EditMenuAddGrp.Index = 5;
            this.EditMenuAddGrp.Shortcut = Shortcut.CtrlShiftG;
            this.EditMenuAddGrp.Text = "New &Group";
            this.EditMenuAddGrp.Click += new System.EventHandler(this.EditMenuAddGrp_Click);
            // 
            // EditMenuAddItm
            // 
            this.EditMenuAddItm.Enabled = false;
            this.EditMenuAddItm.Index = 6;
            this.EditMenuAddItm.Shortcut = Shortcut.CtrlShiftN;
            this.EditMenuAddItm.Text = "New &Command";
            this.EditMenuAddItm.Click += new System.EventHandler(this.EditMenuAddItm_Click);
            // 
            // menuItem13
            // 
            this.menuItem13.Index = 2;
            this.menuItem13.MenuItems.AddRange(new MenuItem[] {
            this.ToolsMenuRun,
            this.menuItem17,
            this.ToolsMenuSettings});
            this.menuItem13.Shortcut = Shortcut.CtrlT;
            this.menuItem13.Text = "&Tools";
            // 
            // ToolsMenuRun
            // 
            this.ToolsMenuRun.Index = 0;
            this.ToolsMenuRun.Shortcut = Shortcut.F9;
            this.ToolsMenuRun.Text = "&Run Selected Command";
            this.ToolsMenuRun.Click += new System.EventHandler(this.ToolsMenuRun_Click);
            // 
            // menuItem17
            // 
            this.menuItem17.Index = 1;
            this.menuItem17.Text = "-";
            // 
            // ToolsMenuSettings
            // 
            this.ToolsMenuSettings.Index = 2;
            this.ToolsMenuSettings.Text = "&Settings...";
            this.ToolsMenuSettings.Click += new System.EventHandler(this.ToolsMenuSettings_Click);
            // 
            // HelpMenu
            // 
            this.HelpMenu.Index = 3;
            this.HelpMenu.MenuItems.AddRange(new MenuItem[] {
            this.HelpMenuIndex,
            this.menuItem8,
            this.HelpMenuAbout});
            this.HelpMenu.Text = "&Help";
            // 
            // HelpMenuIndex
            // 
            this.HelpMenuIndex.Index = 0;
            this.HelpMenuIndex.Text = "Help &Topics...";
            this.HelpMenuIndex.Click += new System.EventHandler(this.HelpMenuIndex_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 1;
            this.menuItem8.Text = "-";
            // 
            // HelpMenuAbout
            // 
            this.HelpMenuAbout.Index = 2;
            this.HelpMenuAbout.Text = "&About Vectir...";
            this.HelpMenuAbout.Click += new System.EventHandler(this.HelpMenuAbout_Click);
            // 
            // toolBar1
            // 
            this.toolBar1.Appearance = ToolBarAppearance.Flat;
            this.toolBar1.AutoSize = false;
            this.toolBar1.Buttons.AddRange(new ToolBarButton[] {
            this.toolBarOnOff,
            this.toolBarNewGroup,
            this.toolBarNewItem,
            this.toolBarTestCmnd});
            this.toolBar1.ButtonSize = new System.Drawing.Size(24, 24);
            this.toolBar1.Divider = false;
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.imageListToolbar;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(636, 32);
            this.toolBar1.TabIndex = 0;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarOnOff
            // 
            this.toolBarOnOff.ImageIndex = 0;
            this.toolBarOnOff.Name = "toolBarOnOff";
            this.toolBarOnOff.ToolTipText = "Enable Events";
            // 
            // toolBarNewGroup
            // 
            this.toolBarNewGroup.ImageIndex = 2;
            this.toolBarNewGroup.Name = "toolBarNewGroup";
            this.toolBarNewGroup.ToolTipText = "New Group";
            // 
            // toolBarNewItem
            // 
            this.toolBarNewItem.ImageIndex = 3;
            this.toolBarNewItem.Name = "toolBarNewItem";
            this.toolBarNewItem.ToolTipText = "New Command";
            // 
            // toolBarTestCmnd
            // 
            this.toolBarTestCmnd.ImageIndex = 4;
            this.toolBarTestCmnd.Name = "toolBarTestCmnd";
            this.toolBarTestCmnd.ToolTipText = "Run selected command";
            // 
            // imageListToolbar
            // 
            this.imageListToolbar.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListToolbar.ImageStream")));
            this.imageListToolbar.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListToolbar.Images.SetKeyName(0, "Stop.png");
            this.imageListToolbar.Images.SetKeyName(1, "Play.png");
            this.imageListToolbar.Images.SetKeyName(2, "NewFolder.png");
            this.imageListToolbar.Images.SetKeyName(3, "NewCommand.png");
            this.imageListToolbar.Images.SetKeyName(4, "RunCommandGray.png");
            this.imageListToolbar.Images.SetKeyName(5, "RunCommand.png");
            // 
            // toolBarNew
            // 
            this.toolBarNew.ImageIndex = 2;
            this.toolBarNew.Name = "toolBarNew";
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.ToolTipText = "Enable IR Receiver";
            // 
            // IRStatusBar
            // 
            this.IRStatusBar.Location = new System.Drawing.Point(0, 522);
            this.IRStatusBar.Name = "IRStatusBar";
            this.IRStatusBar.Panels.AddRange(new StatusBarPanel[] {
            this.statusBarPnlMessages,
            this.statusBarPanelConnection});
            this.IRStatusBar.ShowPanels = true;
            this.IRStatusBar.Size = new System.Drawing.Size(636, 24);
            this.IRStatusBar.TabIndex = 1;
            this.IRStatusBar.Text = "statusBar1";
            // 
            // statusBarPnlMessages
            // 
            this.statusBarPnlMessages.AutoSize = StatusBarPanelAutoSize.Spring;
            this.statusBarPnlMessages.Icon = ((System.Drawing.Icon)(resources.GetObject("statusBarPnlMessages.Icon")));
            this.statusBarPnlMessages.Name = "statusBarPnlMessages";
            this.statusBarPnlMessages.Width = 589;
            // 
            // statusBarPanelConnection
            // 
            this.statusBarPanelConnection.Icon = ((System.Drawing.Icon)(resources.GetObject("statusBarPanelConnection.Icon")));
            this.statusBarPanelConnection.Name = "statusBarPanelConnection";
            this.statusBarPanelConnection.Width = 30;
            // 
            // treeViewIRGroups
            // 
            this.treeViewIRGroups.BackColor = System.Drawing.Color.White;
            this.treeViewIRGroups.ContextMenu = this.contextMenu2;
            this.treeViewIRGroups.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeViewIRGroups.ForeColor = System.Drawing.Color.Black;
            this.treeViewIRGroups.ImageIndex = 0;
            this.treeViewIRGroups.ImageList = this.imageListTreeView;
            this.treeViewIRGroups.Location = new System.Drawing.Point(0, 19);
            this.treeViewIRGroups.Name = "treeViewIRGroups";
            this.treeViewIRGroups.SelectedImageIndex = 0;
            this.treeViewIRGroups.ShowLines = false;
            this.treeViewIRGroups.Size = new System.Drawing.Size(319, 445);
            this.treeViewIRGroups.TabIndex = 0;
            this.treeViewIRGroups.Enter += new System.EventHandler(this.treeViewIRGroups_Enter);
            this.treeViewIRGroups.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewIRGroups_AfterLabelEdit);
            this.treeViewIRGroups.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewIRGroups_AfterSelect);
            this.treeViewIRGroups.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeViewIRGroups_MouseUp);
            this.treeViewIRGroups.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.treeViewIRGroups_KeyPress);
            this.treeViewIRGroups.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewIRGroups_BeforeLabelEdit);
            this.treeViewIRGroups.LocationChanged += new System.EventHandler(this.treeViewIRGroups_LocationChanged);
            this.treeViewIRGroups.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewIRGroups_KeyDown);
            this.treeViewIRGroups.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewIRGroups_AfterExpand);
            this.treeViewIRGroups.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewIRGroups_MouseDown);
            this.treeViewIRGroups.Leave += new System.EventHandler(this.treeViewIRGroups_Leave);
            this.treeViewIRGroups.Click += new System.EventHandler(this.treeViewIRGroups_Click);
            // 
            // contextMenu2
            // 
            this.contextMenu2.MenuItems.AddRange(new MenuItem[] {
            this.CntxtMenu2AddBtn,
            this.menuItem16,
            this.CntxtMenu2EnableGrp,
            this.CntxtMenu2DisableGrp,
            this.menuItem15,
            this.CntxtMenu2ExpandView,
            this.CntxtMenu2CollapseView,
            this.menuItem12,
            this.CntxtMenu2RenameGrp,
            this.CntxtMenu2CopyGrp,
            this.menuPasteBtn,
            this.CntxtMenu2DeleteGrp});
            this.contextMenu2.Popup += new System.EventHandler(this.contextMenu2_Popup);
            // 
            // CntxtMenu2AddBtn
            // 
            this.CntxtMenu2AddBtn.Index = 0;
            this.CntxtMenu2AddBtn.Shortcut = Shortcut.CtrlShiftN;
            this.CntxtMenu2AddBtn.Text = "&New Command";
            this.CntxtMenu2AddBtn.Click += new System.EventHandler(this.CntxtMenu2AddBtn_Click);
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 1;
            this.menuItem16.Text = "-";
            // 
            // CntxtMenu2EnableGrp
            // 
            this.CntxtMenu2EnableGrp.Enabled = false;
            this.CntxtMenu2EnableGrp.Index = 2;
            this.CntxtMenu2EnableGrp.Shortcut = Shortcut.CtrlE;
            this.CntxtMenu2EnableGrp.Text = "&Enable Group";
            this.CntxtMenu2EnableGrp.Click += new System.EventHandler(this.CntxtMenu2EnableGrp_Click);
            // 
            // CntxtMenu2DisableGrp
            // 
            this.CntxtMenu2DisableGrp.Index = 3;
            this.CntxtMenu2DisableGrp.Shortcut = Shortcut.CtrlD;
            this.CntxtMenu2DisableGrp.Text = "Di&sable Group";
            this.CntxtMenu2DisableGrp.Click += new System.EventHandler(this.CntxtMenu2DisableGrp_Click);
            // 
            // menuItem15
            // 
            this.menuItem15.Index = 4;
            this.menuItem15.Text = "-";
            // 
            // CntxtMenu2ExpandView
            // 
            this.CntxtMenu2ExpandView.Index = 5;
            this.CntxtMenu2ExpandView.Text = "Expand View";
            this.CntxtMenu2ExpandView.Click += new System.EventHandler(this.CntxtMenu2ExpandView_Click);
            // 
            // CntxtMenu2CollapseView
            // 
            this.CntxtMenu2CollapseView.Enabled = false;
            this.CntxtMenu2CollapseView.Index = 6;
            this.CntxtMenu2CollapseView.Text = "Collapse View";
            this.CntxtMenu2CollapseView.Click += new System.EventHandler(this.CntxtMenu2CollapseView_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 7;
            this.menuItem12.Text = "-";
            // 
            // CntxtMenu2RenameGrp
            // 
            this.CntxtMenu2RenameGrp.Index = 8;
            this.CntxtMenu2RenameGrp.Shortcut = Shortcut.F2;
            this.CntxtMenu2RenameGrp.Text = "&Rename";
            this.CntxtMenu2RenameGrp.Click += new System.EventHandler(this.CntxtMenu2RenameGrp_Click);
            // 
            // CntxtMenu2CopyGrp
            // 
            this.CntxtMenu2CopyGrp.Index = 9;
            this.CntxtMenu2CopyGrp.Shortcut = Shortcut.CtrlC;
            this.CntxtMenu2CopyGrp.Text = "&Copy ";
            this.CntxtMenu2CopyGrp.Click += new System.EventHandler(this.CntxtMenu2CopyGrp_Click);
            // 
            // menuPasteBtn
            // 
            this.menuPasteBtn.Enabled = false;
            this.menuPasteBtn.Index = 10;
            this.menuPasteBtn.Shortcut = Shortcut.CtrlV;
            this.menuPasteBtn.Text = "&Paste";
            this.menuPasteBtn.Click += new System.EventHandler(this.menuPasteBtn_Click);
            // 
            // CntxtMenu2DeleteGrp
            // 
            this.CntxtMenu2DeleteGrp.Index = 11;
            this.CntxtMenu2DeleteGrp.Shortcut = Shortcut.CtrlDel;
            this.CntxtMenu2DeleteGrp.Text = "&Delete ";
            this.CntxtMenu2DeleteGrp.Click += new System.EventHandler(this.CntxtMenu2DeleteGrp_Click);
            // 
            // imageListTreeView
            // 
            this.imageListTreeView.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListTreeView.ImageStream")));
            this.imageListTreeView.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTreeView.Images.SetKeyName(0, "Folder16x16.png");
            this.imageListTreeView.Images.SetKeyName(1, "CommandIcon.png");
            // 
            // IRCommsTimer
            // 
            this.IRCommsTimer.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new MenuItem[] {
            this.CntxtMenuLearn,
            this.menuItem4,
            this.CntxtMenuEnable,
            this.CntxtMenuDisable,
            this.CntxtMenuProperties,
            this.menuItem5,
            this.menuItem2,
            this.menuCopyBtn,
            this.CntxtMenuDelete});
            // 
            // CntxtMenuLearn
            // 
            this.CntxtMenuLearn.Index = 0;
            this.CntxtMenuLearn.Shortcut = Shortcut.CtrlL;
            this.CntxtMenuLearn.Text = "Learn Event Data";
            this.CntxtMenuLearn.Click += new System.EventHandler(this.CntxtMenuLearn_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "-";
            // 
            // CntxtMenuEnable
            // 
            this.CntxtMenuEnable.Enabled = false;
            this.CntxtMenuEnable.Index = 2;
            this.CntxtMenuEnable.Shortcut = Shortcut.CtrlE;
            this.CntxtMenuEnable.Text = "Enable ";
            this.CntxtMenuEnable.Click += new System.EventHandler(this.CntxtMenuEnable_Click);
            // 
            // CntxtMenuDisable
            // 
            this.CntxtMenuDisable.Index = 3;
            this.CntxtMenuDisable.Shortcut = Shortcut.CtrlD;
            this.CntxtMenuDisable.Text = "Disable ";
            this.CntxtMenuDisable.Click += new System.EventHandler(this.CntxtMenuDisable_Click);
            // 
            // CntxtMenuProperties
            // 
            this.CntxtMenuProperties.Index = 4;
            this.CntxtMenuProperties.Shortcut = Shortcut.CtrlP;
            this.CntxtMenuProperties.Text = "Properties";
            this.CntxtMenuProperties.Click += new System.EventHandler(this.CntxtMenuProperties_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 5;
            this.menuItem5.Text = "-";
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 6;
            this.menuItem2.Shortcut = Shortcut.F2;
            this.menuItem2.Text = "Rename ";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuCopyBtn
            // 
            this.menuCopyBtn.Index = 7;
            this.menuCopyBtn.Shortcut = Shortcut.CtrlC;
            this.menuCopyBtn.Text = "Copy  ";
            this.menuCopyBtn.Click += new System.EventHandler(this.menuCopyBtn_Click);
            // 
            // CntxtMenuDelete
            // 
            this.CntxtMenuDelete.Index = 8;
            this.CntxtMenuDelete.Shortcut = Shortcut.CtrlDel;
            this.CntxtMenuDelete.Text = "Delete";
            this.CntxtMenuDelete.Click += new System.EventHandler(this.CntxtMenuDelete_Click);
            // 
            // irSTrayIcon
            // 
            this.irSTrayIcon.ContextMenu = this.cntxtMenuTray;
            this.irSTrayIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("irSTrayIcon.Icon")));
            this.irSTrayIcon.Text = "Vectir";
            this.irSTrayIcon.Visible = true;
            this.irSTrayIcon.DoubleClick += new System.EventHandler(this.TrayRestore);
            // 
            // cntxtMenuTray
            // 
            this.cntxtMenuTray.MenuItems.AddRange(new MenuItem[] {
            this.menuTrayRestore,
            this.menuItem9,
            this.menuTrayEnable,
            this.menuTrayDisable,
            this.menuItem19,
            this.menuTrayExit});
            // 
            // menuTrayRestore
            // 
            this.menuTrayRestore.Index = 0;
            this.menuTrayRestore.Text = "&Restore";
            this.menuTrayRestore.Click += new System.EventHandler(this.TrayRestore);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 1;
            this.menuItem9.Text = "-";
            // 
            // menuTrayEnable
            // 
            this.menuTrayEnable.Enabled = false;
            this.menuTrayEnable.Index = 2;
            this.menuTrayEnable.Text = "&Enable Vectir";
            this.menuTrayEnable.Click += new System.EventHandler(this.menuTrayEnable_Click);
            // 
            // menuTrayDisable
            // 
            this.menuTrayDisable.Index = 3;
            this.menuTrayDisable.Text = "&Disable Vectir";
            this.menuTrayDisable.Click += new System.EventHandler(this.menuTrayDisable_Click);
            // 
            // menuItem19
            // 
            this.menuItem19.Index = 4;
            this.menuItem19.Text = "-";
            // 
            // menuTrayExit
            // 
            this.menuTrayExit.Index = 5;
            this.menuTrayExit.Text = "E&xit Application";
            this.menuTrayExit.Click += new System.EventHandler(this.menuTrayExit_Click);
            // 
            // contextMenu3
            // 
            this.contextMenu3.MenuItems.AddRange(new MenuItem[] {
            this.mnuItmNewGrp,
            this.mnuItmPasteGrp});
            // 
            // mnuItmNewGrp
            // 
            this.mnuItmNewGrp.Index = 0;
            this.mnuItmNewGrp.Shortcut = Shortcut.CtrlShiftG;
            this.mnuItmNewGrp.Text = "New &Group";
            this.mnuItmNewGrp.Click += new System.EventHandler(this.mnuItmNewGrp_Click);
            // 
            // mnuItmPasteGrp
            // 
            this.mnuItmPasteGrp.Enabled = false;
            this.mnuItmPasteGrp.Index = 1;
            this.mnuItmPasteGrp.Shortcut = Shortcut.CtrlV;
            this.mnuItmPasteGrp.Text = "&Paste Group";
            this.mnuItmPasteGrp.Click += new System.EventHandler(this.mnuItmPasteGrp_Click);
            // 
            // UITimer
            // 
            this.UITimer.Interval = 300;
            this.UITimer.Tick += new System.EventHandler(this.UITimer_Tick);
            // 
            // imageListCmndSetup
            // 
            this.imageListCmndSetup.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListCmndSetup.ImageStream")));
            this.imageListCmndSetup.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListCmndSetup.Images.SetKeyName(0, "AppIcon.png");
            this.imageListCmndSetup.Images.SetKeyName(1, "Gear.png");
            this.imageListCmndSetup.Images.SetKeyName(2, "Settings.png");
            // 
            // panelSetup
            // 
            this.panelSetup.BackColor = System.Drawing.SystemColors.Control;
            this.panelSetup.Controls.Add(this.lblDest);
            this.panelSetup.Controls.Add(this.lblSrc);
            this.panelSetup.Controls.Add(this.treeViewSetup);
            this.panelSetup.Controls.Add(this.grpBxSetupMode);
            this.panelSetup.Controls.Add(this.lblSelection);
            this.panelSetup.Controls.Add(this.lblCmndSrc);
            this.panelSetup.Controls.Add(this.chkBxLrnSetup);
            this.panelSetup.Controls.Add(this.btnSetup);
            this.panelSetup.Location = new System.Drawing.Point(324, 32);
            this.panelSetup.Name = "panelSetup";
            this.panelSetup.Size = new System.Drawing.Size(304, 464);
            this.panelSetup.TabIndex = 1;
            this.panelSetup.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSetup_Paint);
            // 
            // lblDest
            // 
            this.lblDest.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblDest.Location = new System.Drawing.Point(16, 336);
            this.lblDest.Name = "lblDest";
            this.lblDest.Size = new System.Drawing.Size(80, 16);
            this.lblDest.TabIndex = 18;
            this.lblDest.Text = "Destination:";
            // 
            // lblSrc
            // 
            this.lblSrc.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSrc.Location = new System.Drawing.Point(40, 312);
            this.lblSrc.Name = "lblSrc";
            this.lblSrc.Size = new System.Drawing.Size(56, 16);
            this.lblSrc.TabIndex = 17;
            this.lblSrc.Text = "Source:";
            // 
            // treeViewSetup
            // 
            this.treeViewSetup.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeViewSetup.ImageIndex = 0;
            this.treeViewSetup.ImageList = this.imageListCmndSetup;
            this.treeViewSetup.Indent = 19;
            this.treeViewSetup.ItemHeight = 20;
            this.treeViewSetup.Location = new System.Drawing.Point(0, 19);
            this.treeViewSetup.Name = "treeViewSetup";
            this.treeViewSetup.SelectedImageIndex = 0;
            this.treeViewSetup.ShowLines = false;
            this.treeViewSetup.Size = new System.Drawing.Size(303, 253);
            this.treeViewSetup.TabIndex = 1;
            this.treeViewSetup.DoubleClick += new System.EventHandler(this.treeViewSetup_DoubleClick);
            this.treeViewSetup.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewSetup_AfterSelect);
            this.treeViewSetup.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.treeViewSetup_KeyPress);
            this.treeViewSetup.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewSetup_MouseDown);
            // 
            // grpBxSetupMode
            // 
            this.grpBxSetupMode.BackColor = System.Drawing.SystemColors.Control;
            this.grpBxSetupMode.Controls.Add(this.radioBtnAddCmnd);
            this.grpBxSetupMode.Controls.Add(this.radioBtnAddGrp);
            this.grpBxSetupMode.Controls.Add(this.radioBtnNewGrp);
            this.grpBxSetupMode.FlatStyle = FlatStyle.System;
            this.grpBxSetupMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grpBxSetupMode.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpBxSetupMode.Location = new System.Drawing.Point(8, 366);
            this.grpBxSetupMode.Name = "grpBxSetupMode";
            this.grpBxSetupMode.Size = new System.Drawing.Size(290, 90);
            this.grpBxSetupMode.TabIndex = 0;
            this.grpBxSetupMode.TabStop = false;
            this.grpBxSetupMode.Text = "Setup Mode";
            // 
            // radioBtnAddCmnd
            // 
            this.radioBtnAddCmnd.BackColor = System.Drawing.SystemColors.Control;
            this.radioBtnAddCmnd.FlatStyle = FlatStyle.System;
            this.radioBtnAddCmnd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioBtnAddCmnd.Location = new System.Drawing.Point(16, 60);
            this.radioBtnAddCmnd.Name = "radioBtnAddCmnd";
            this.radioBtnAddCmnd.Size = new System.Drawing.Size(224, 24);
            this.radioBtnAddCmnd.TabIndex = 3;
            this.radioBtnAddCmnd.Text = "Add to selected command";
            this.radioBtnAddCmnd.UseVisualStyleBackColor = false;
            this.radioBtnAddCmnd.CheckedChanged += new System.EventHandler(this.radioBtnAddCmnd_CheckedChanged);
            // 
            // radioBtnAddGrp
            // 
            this.radioBtnAddGrp.BackColor = System.Drawing.SystemColors.Control;
            this.radioBtnAddGrp.FlatStyle = FlatStyle.System;
            this.radioBtnAddGrp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioBtnAddGrp.Location = new System.Drawing.Point(16, 39);
            this.radioBtnAddGrp.Name = "radioBtnAddGrp";
            this.radioBtnAddGrp.Size = new System.Drawing.Size(224, 24);
            this.radioBtnAddGrp.TabIndex = 2;
            this.radioBtnAddGrp.Text = "Add commands to selected group";
            this.radioBtnAddGrp.UseVisualStyleBackColor = false;
            this.radioBtnAddGrp.CheckedChanged += new System.EventHandler(this.radioBtnAddGrp_CheckedChanged);
            // 
            // radioBtnNewGrp
            // 
            this.radioBtnNewGrp.BackColor = System.Drawing.SystemColors.Control;
            this.radioBtnNewGrp.FlatStyle = FlatStyle.System;
            this.radioBtnNewGrp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioBtnNewGrp.Location = new System.Drawing.Point(16, 18);
            this.radioBtnNewGrp.Name = "radioBtnNewGrp";
            this.radioBtnNewGrp.Size = new System.Drawing.Size(160, 24);
            this.radioBtnNewGrp.TabIndex = 1;
            this.radioBtnNewGrp.Text = "Create new group";
            this.radioBtnNewGrp.UseVisualStyleBackColor = false;
            this.radioBtnNewGrp.CheckedChanged += new System.EventHandler(this.radioBtnNewGrp_CheckedChanged);
            // 
            // lblSelection
            // 
            this.lblSelection.BackColor = System.Drawing.SystemColors.Control;
            this.lblSelection.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelection.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSelection.Location = new System.Drawing.Point(96, 336);
            this.lblSelection.Name = "lblSelection";
            this.lblSelection.Size = new System.Drawing.Size(192, 16);
            this.lblSelection.TabIndex = 16;
            this.lblSelection.Text = "No selection";
            // 
            // lblCmndSrc
            // 
            this.lblCmndSrc.BackColor = System.Drawing.SystemColors.Control;
            this.lblCmndSrc.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCmndSrc.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblCmndSrc.Location = new System.Drawing.Point(96, 312);
            this.lblCmndSrc.Name = "lblCmndSrc";
            this.lblCmndSrc.Size = new System.Drawing.Size(192, 16);
            this.lblCmndSrc.TabIndex = 15;
            this.lblCmndSrc.Text = "No selection";
            // 
            // chkBxLrnSetup
            // 
            this.chkBxLrnSetup.BackColor = System.Drawing.SystemColors.Control;
            this.chkBxLrnSetup.FlatStyle = FlatStyle.System;
            this.chkBxLrnSetup.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkBxLrnSetup.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chkBxLrnSetup.Location = new System.Drawing.Point(144, 280);
            this.chkBxLrnSetup.Name = "chkBxLrnSetup";
            this.chkBxLrnSetup.Size = new System.Drawing.Size(144, 24);
            this.chkBxLrnSetup.TabIndex = 2;
            this.chkBxLrnSetup.Text = "Learn event on setup";
            this.chkBxLrnSetup.UseVisualStyleBackColor = false;
            this.chkBxLrnSetup.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chkBxLrnSetup_KeyPress);
            this.chkBxLrnSetup.CheckedChanged += new System.EventHandler(this.chkBxLrnSetup_CheckedChanged_1);
            // 
            // btnSetup
            // 
            this.btnSetup.BackColor = System.Drawing.SystemColors.ControlLight;
            this.btnSetup.Enabled = false;
            this.btnSetup.FlatStyle = FlatStyle.System;
            this.btnSetup.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSetup.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnSetup.Location = new System.Drawing.Point(8, 280);
            this.btnSetup.Name = "btnSetup";
            this.btnSetup.Size = new System.Drawing.Size(120, 25);
            this.btnSetup.TabIndex = 3;
            this.btnSetup.Text = "Setup ";
            this.btnSetup.UseVisualStyleBackColor = false;
            this.btnSetup.Click += new System.EventHandler(this.btnSetup_Click);
            // 
            // panelCmnds
            // 
            this.panelCmnds.Controls.Add(this.treeViewIRGroups);
            this.panelCmnds.Dock = DockStyle.Left;
            this.panelCmnds.Location = new System.Drawing.Point(0, 32);
            this.panelCmnds.Name = "panelCmnds";
            this.panelCmnds.Size = new System.Drawing.Size(320, 490);
            this.panelCmnds.TabIndex = 0;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(320, 32);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(4, 490);
            this.splitter1.TabIndex = 6;
            this.splitter1.TabStop = false;
            this.splitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter1_SplitterMoved);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(636, 546);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panelCmnds);
            this.Controls.Add(this.IRStatusBar);
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.panelSetup);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(900, 700);
            this.Menu = this.FileMenu;
            this.MinimumSize = new System.Drawing.Size(600, 580);
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Vectir - AV Manager";
            this.Closed += new System.EventHandler(this.Form1_Closed);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPnlMessages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelConnection)).EndInit();
            this.panelSetup.ResumeLayout(false);
            this.grpBxSetupMode.ResumeLayout(false);
            this.panelCmnds.ResumeLayout(false);
            this.ResumeLayout(false);

        }
	    #endregion

        #region WinUI Event Handlers


        /// <summary>
        /// The button's position in the toolbar becomes the index that ToolbarClick switches on.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            ToolbarClick((byte)toolBar1.Buttons.IndexOf(e.Button));
        }

        /// <summary>
        /// Deletes the selected group or command unless its label is being edited. The selection is
        /// read again after the delete, because removing a node moves the tree view's selection.
        /// </summary>
        private void RemoveSelectionCommand()
        {
            IRTree.nodSelected = treeViewIRGroups.SelectedNode;
            if (IRTree.nodSelected != null)
            {
                if (IRTree.nodSelected.IsEditing == false)
                {
                    if (IRTree.nodSelected.Parent == null)
                    {
                        IRTree.DeleteGroup(IRTree.nodSelected);
                    }
                    else
                    {
                        IRTree.DeleteGroupItem(IRTree.nodSelected);
                    }
                }
                IRTree.nodSelected = treeViewIRGroups.SelectedNode;
                EnableDisableEditMenuItems();
            }
        }

        /// <summary>
        /// Only ever enables New Command, when a group is selected; it never disables it.
        /// </summary>
        private void EnableDisableEditMenuItems()
        {
            if ((IRTree.nodSelected != null) && (IRTree.nodSelected.Parent == null))
            {
                EditMenuAddItm.Enabled = true;
            }
        }

        /// <summary>
        /// Runs only a command node (not a group) whose stored record exists and whose ItemState is
        /// true; disabled commands are silently skipped.
        /// </summary>
        private void RunCommand()
        {
            const bool EVENTS_ENABLED = true;
            IRNode TmpNode;
            byte GroupIndex;
            byte NodeIndex;

            if (IRTree.nodSelected != null) //Make sure we actually have a node selected
            { 
                if (IRTree.nodSelected.Parent != null) //Make sure its an item we are trying to run
                {
                    GroupIndex = (byte)IRTree.nodSelected.Parent.Index;
                    NodeIndex = (byte)IRTree.nodSelected.Index;
                    TmpNode = IRDataB.RetrieveNodeByTreeIndex(GroupIndex, NodeIndex);
                    if ((TmpNode != null) && (TmpNode.ItemState == EVENTS_ENABLED))
                    {
                        PluginManager.RunCommand(TmpNode);
                    }
                }
            }
        }

		private void FileMenuOpen_Click(object sender, System.EventArgs e)
		{
			if(IRFile.OpenFile())
			{
				IRTree.BuildTreeFromFile(treeViewIRGroups);
			}
		}

        private void FileMenuSaveAs_Click(object sender, System.EventArgs e)
		{
			IRFile.SaveFileAs();
		}

		private void FileMenuNew_Click(object sender, System.EventArgs e)
		{
            CreateNewFileCommand();
		}

        /// <summary>
        /// Closing the form raises the Closing handler, which saves the file, closes plugins and
        /// writes the settings.
        /// </summary>
        private void FileMenuExit_Click(object sender, System.EventArgs e)
        {
            Close();
        }

		/// <summary>
		/// Polls the flags MessageManager sets from window messages and acts on them in order. A
		/// toggle request flips the enabled state. A learn request adds the captured command to the
		/// tree, asking first whether to overwrite a command with the same name. Finally any
		/// buffered input events go to PluginManager. The overwrite question spans ticks through
		/// ItemOverwriteDlg.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			#region vars

			// bool vars
			const bool UPDATE_TRUE=true;
			const bool DONT_UPDATE=false;

            // Starts true; it is cleared only when the captured command may be added, and while it
            // stays true nothing is added in this tick.
            bool HidePluginDlg=UPDATE_TRUE;

			// tree view check settings
			TorbeVan.IRTreeView IRTreeRef;

			// ir message manager related
			irSMessageMngr MsgMngrRef;

			// plugin manager related
			TorbeVan.CPluginMgr PluginMgrRef;
			
			// duplicate command names
			System.UInt32 i;
          
			// Defaults to true so that in SetupMode 2, where no tree item is added, the captured
			// plugin command is still saved to the selected command.
			bool NewSettings=UPDATE_TRUE;
			byte NumItemAdditions;

			#endregion

			#region update check settings states, and set the vars

            // The request is cleared before acting, so each toggle request is handled once.
            if (MessageManager.ToggleRxStateRequest == UPDATE_TRUE)
            {
                MessageManager.ToggleRxStateRequest = DONT_UPDATE;
                if (VectirEnabled)
                {
                    DisableVectir();
                }
                else
                {
                    EnableVectir();
                }
            }

			// events triggers the IR learn request. (dont confuse it with event learn)
			MsgMngrRef = MessageManager;
			if (MsgMngrRef.IRLearnRequest == UPDATE_TRUE)
			{
				// check that setup mode is set to add a new item. if so,
				// event learn mode is on and we are trying to add an item,
				// user is in setup state. don't show the plugin dialog.
				if (VectirSettings.SetupMode == (byte)0)
				{
					// In SetupMode 0 the command is added even when no groups exist yet; in the
					// other modes adding needs at least one group and a clear name check.
					HidePluginDlg = DONT_UPDATE;
				}

				IRTreeRef = IRTree;
				// The duplicate-name check runs only when there are groups and the group-limit
				// dialog has not been shown.
				if ((IRTreeRef.NumCommandGroups > 0) && (IRTreeRef.GroupLimitDialogShown == DONT_UPDATE))
				{
					// did we learn event trigging for an item that exsits?
					if (IRTreeRef.CheckForNameInGroup(MsgMngrRef.CmndDataPtr.ItemText,IRTreeRef.nodSelected) != 0)
					{
						// has a instance of the dialog already been created? if not show it
						if (ItemOverwriteDlg == null)
						{
							// ShowDialog blocks this tick until the dialog closes; the answer is
							// then handled on a later tick by the branches below, because
							// ItemOverwriteDlg stays non-null.
							ItemOverwriteDlg = new irSItemOverwiteDialog(MessageManager.CmndDataPtr.ItemText,IRTree.GetSlctdGrpName());
							ItemOverwriteDlg.ShowDialog();
							HidePluginDlg = UPDATE_TRUE;
						}
						// if yes was selected, delete current item in selected folder.
						// next update tick, we will enter this if and we will add the new item.
						else if (ItemOverwriteDlg.DialogResult == DialogResult.Yes)
						{
							TorbeVan.IRTreeView Temp;
							int TempIndex;
							int TempIndex2;
							System.Windows.Forms.TreeNode TempNode;

							// store a reference to the node of the existing item
							Temp = IRTree;
							// CheckForNameInGroup returns a 1-based position for an existing name,
							// so subtracting one gives the number of steps from the group's first
							// child: a result of 3 means the third command, reached after two
							// steps.
							TempIndex = Temp.CheckForNameInGroup(MessageManager.CmndDataPtr.ItemText,Temp.nodSelected) - 1;

							// The selection may be the group or one of its commands; either way
							// TempIndex2 ends up as the group's root index.
							if (IRTree.nodSelected.Parent == null)
							{
								TempIndex2 = IRTree.nodSelected.Index;
							}
							else
							{
								TempIndex2 = IRTree.nodSelected.Parent.Index;
							}
							TempNode=treeViewIRGroups.Nodes[TempIndex2].FirstNode;
							// If the group has fewer children than the step count, the walk stops
							// on the last child.
							for (i=0;i<TempIndex;i++)
							{
								if (TempNode.NextNode != null)
								{
									TempNode = TempNode.NextNode;
								}
							}
							IRTree.nodSelected = TempNode;

							// remove item from database and from tree view
							IRTreeView TempIRTree;
							TempIRTree = IRTree;
							TempIRTree.DeleteGroupItem(TempIRTree.nodSelected);

							#region retore item addition counter if multiple increases the counter
														
							// in clsIRTreeView.DeleteGroupItem() If (Count > 0), counter decreases
							// we need to increase it to keep it back at same value, net result,
							// for overwrite operation, number additions should remain unchanged
							IRTreeRef = IRTree;
							// Example: if the counter reads 2 after the delete it is put back to
							// 3. A counter already at 0 is left at 0.
							NumItemAdditions = IRTreeRef.NumItemAdditions;
							if (NumItemAdditions > (byte)0)
							{
								IRTreeRef.NumItemAdditions = (byte)(NumItemAdditions + 1);
							}

							#endregion
													
							// restore the tree view to the correct item
							IRTree.nodSelected = treeViewIRGroups.Nodes[TempIndex2];

							// clean up the diaglog window, then show the plugin dialog
							ItemOverwriteDlg.Close();
							ItemOverwriteDlg=null;
							HidePluginDlg=DONT_UPDATE;
						}
						// if no is selected, cancel settings.
                        // return, discarding the event/plugin information
                        // just captured
						else if (ItemOverwriteDlg.DialogResult == DialogResult.No)
						{
							// clean up the dialog window
							ItemOverwriteDlg.Close();
							ItemOverwriteDlg=null;
							HidePluginDlg=UPDATE_TRUE;

                            // return, discarding the event/plugin information just captured
							MessageManager.IRLearnRequest=DONT_UPDATE;
						}
                        // otherwise do nothing as in the case for cancel. message box will still be on the screen.
                        // do nothing untill user selects either yes or no buttons
						else
						{
                            HidePluginDlg=UPDATE_TRUE;
						}
					}
					// no item of that name in the group
					else
					{
						HidePluginDlg=DONT_UPDATE;
					}
				}

				// should always check for the limit dialog, if shown,
				// do not add an item in, nor show the plugin dialog
				IRTreeRef = IRTree;
				// Nothing is added while the group-limit dialog has been shown, whatever the
				// overwrite answer was.
				if (IRTreeRef.GroupLimitDialogShown!=UPDATE_TRUE && HidePluginDlg==DONT_UPDATE)
				{
					// Add the learned group item to the tree
					// (also adds to database and performs symbol processing).
					// learned settings only created, when adding a new group.
                    if (VectirSettings.SetupMode != 2)
                    {
                        // SetupMode 2 adds to an existing command, so no tree item is created;
                        // otherwise AddGroupItem's result decides whether the plugin data is saved
                        // below.
                        NewSettings = IRTreeRef.AddGroupItem(MessageManager.CmndDataPtr.ItemText,IRTreeRef.nodSelected,UPDATE_TRUE);
                    }

					#region add command name to plugin structure
				
					IRTreeRef = IRTree;
					if (IRTreeRef.CommandLimitDialogShown == DONT_UPDATE)
					{
						if (NewSettings == UPDATE_TRUE)
						{
							// Stores the captured command data and the currently selected plugin's
							// ID, name and type against the selected command.
							IRTreeRef.SavePluginCommand(MessageManager.CmndDataPtr);
							PluginMgrRef = PluginManager;
							IRTree.SavePluginID((System.UInt32)PluginMgrRef.SelectedPluginID,
                                                PluginMgrRef.SelectedPlgnNme,
                                                PluginMgrRef.SelectedPlgnType);
						}
					}

					#endregion
				
					// Reset so the next capture starts as a plain command.
					MessageManager.CmndDataPtr.ExtendedCmnd = false;

					// snap the selected item to the new item
					if (VectirSettings.SetupMode == (byte)0)
					{
						IRTreeRef = IRTree;
						if (IRTreeRef.GroupLimitDialogShown == false)
						{
							byte TmpGroupIndex;
							byte TmpNodeIndex;
						
							// After the add the selection is the new command, so its parent index
							// and own index identify it.
							TmpGroupIndex = (byte)IRTreeRef.nodSelected.Parent.Index;
							TmpNodeIndex = (byte)IRTree.nodSelected.Index;

							IRTree.SelectedGrp = TmpGroupIndex;
							IRTree.SelectedItm = TmpNodeIndex;
						}
					}

					IRTreeRef = IRTree;
					if ((IRTreeRef.CommandLimitDialogShown == false) && 
						(NewSettings == UPDATE_TRUE) && 
                        (IRTreeRef.GroupLimitDialogShown == DONT_UPDATE))
					{
						// PluginManager is told which command to learn for; the learn step itself
						// runs only when LearnOnSetup is on.
						PluginManager.CmndGroupIndex = IRTreeRef.nodSelected.Parent.Index;
						PluginManager.CmndItemIndex=IRTree.nodSelected.Index;
						if (VectirSettings.LearnOnSetup == UPDATE_TRUE)
						{
							PluginManager.EventLearn();
						}
					}

					// regardless if the plugin dalog is shown or not, we are done with
					// the request.
					MessageManager.IRLearnRequest = false;
				}
			}

			// dont process events for fired commands
			// while the duplicate name dialog is shown...
			if (ItemOverwriteDlg == null)
			{
                // Runs every tick unless an overwrite answer is pending, so fired events are not
                // processed while the duplicate-name question is open.
                PluginManager.CheckLearnDialog();

				// process any buffered input events
				MsgMngrRef = MessageManager;
                // A non-zero EventBufPtr means events are waiting; the flag is cleared before the
                // data is fetched, together with the current enabled state.
                if (MsgMngrRef.EventBufPtr > 0)
				{
					MsgMngrRef.EventDataFlag = false;
                    PluginManager.GetInputData(MsgMngrRef.GetEventPluginID(), VectirEnabled);
				}
			}
			#endregion
		}

		private void FileMenuEnableIR_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Precondition: the selection is a command, since its parent's index is read.
		/// </summary>
		private void ToolsMenuLearn_Click(object sender, System.EventArgs e)
		{	
			IRCommand = 6;
			IRInterface.SetSelectedNode((byte)IRTree.nodSelected.Parent.Index,
                                        (byte)IRTree.nodSelected.Index);
		}

		/// <summary>
		/// Selects the node under the cursor and sets the tree's context menu by what was hit:
		/// group menu, command menu, or the background menu when nothing is under the cursor.
		/// EditNode remembers the last node clicked, and a left click on that same node turns
		/// LabelEdit on, so a second click on a selected node starts a rename. In SetupMode 1 with
		/// a source already picked, clicking a group makes it the setup target and enables Setup.
		/// </summary>
		private void treeViewIRGroups_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// select a node on single left click: first check for edit mode.
			if (IRTree.EditNode != null)
			{
				TreeNode TestRightClick=treeViewIRGroups.GetNodeAt(e.X,e.Y);
				
				// avoid null reference error, if right or left click down is on background
				if (TestRightClick != null)
				{
					IRTree.nodSelected=TestRightClick;
					if (e.Button == System.Windows.Forms.MouseButtons.Left)
					{
						// this click down is on the same box in which the edit has been selected
						if ((object)IRTree.EditNode == (object)IRTree.nodSelected)
						{
							treeViewIRGroups.LabelEdit = true;
						}

						// reset edit node to this click down
						IRTree.EditNode = IRTree.nodSelected;
					}
				}
			}
			else
			{
				TreeNode TestRightClick=treeViewIRGroups.GetNodeAt(e.X,e.Y);
				
				// avoid null reference error, if right or left click down is on background
				if (TestRightClick != null)
				{
					// A click on empty background leaves nodSelected on the previous node, so the
					// code below still runs for that node before the background menu replaces the
					// context menu.
					IRTree.nodSelected=TestRightClick;
				}

				// on first single left click down,
				// set edit to single click down
				IRTree.EditNode = IRTree.nodSelected;
			}

			if (IRTree.nodSelected != null)
			{
				// select the node in the tree view
				treeViewIRGroups.SelectedNode = IRTree.nodSelected;
			
				// enable/disable edit operations based on using clicking in the control
				EnableDisableEditMenuItems();

				// process for folders
				if (IRTree.nodSelected.Parent == null)
				{
					// if add cmnd groups to existing group is checked,
					// snap the selection to the folder
					if (radioBtnAddGrp.Checked == true)
					{
						// if a source is selected, the folder is the target:
						// enable the setup button.
						if (SetupCntrl.SourceSelectedFlag == true)
						{
							SetupCntrl.TargetGroupNode = IRTree.nodSelected;
							btnSetup.Enabled = true;
						}

						// set the selection border box, and the selection text info
						ShowGroupSelection();
					}

					// set the cmnd tree view, menu by enabling/disabling
					// options based on selected item type
					if (IRTree.nodSelected.IsExpanded == true)
					{
						CntxtMenu2ExpandView.Enabled = false;
						CntxtMenu2CollapseView.Enabled = true;
					}
					else
					{
						CntxtMenu2ExpandView.Enabled = true;
						CntxtMenu2CollapseView.Enabled = false;
					}

					// set the cmnd tree view, menu style
					treeViewIRGroups.ContextMenu = contextMenu2;
				}
				// otherwise process items only
				else
				{
					// if dest tab, and  cmnds are checked, snap the selection to the item
					if (radioBtnAddCmnd.Checked == true)
					{
						// set the selection border box, and the selection text info
						ShowCommandSelection();
					}
					// if add cmnds to existing group is checked, snap the selection to the parents group
					else if (radioBtnAddGrp.Checked == true)
					{
						// set the selection border box, and the selection text info
						ShowGroupSelection();
					}

					ChildCntxMenuEnableDisable();

					// Commands in a disabled group get both Enable and Disable turned off, since
					// their own state cannot be changed there.
					if (IRTree.GetGroupState(IRTree.nodSelected.Parent)==false)
					{
						CntxtMenuEnable.Enabled=false;
						CntxtMenuDisable.Enabled=false;
					}

					// set the cmnd tree view, menu style,
					// based on setting above
					treeViewIRGroups.ContextMenu = contextMenu1;
				}
			}

			// no node under the cursor: show the background menu
			if (treeViewIRGroups.GetNodeAt(e.X, e.Y) == null)
			{
				treeViewIRGroups.ContextMenu = contextMenu3;
			}
			
			// New Command is enabled whenever any node is selected, group or command.
			if (treeViewIRGroups.SelectedNode != null)
			{
				EditMenuAddItm.Enabled = true;
			}
		}

		private void OpenFileCommand()
		{
			if(IRFile.OpenFile())
			{
				IRTree.BuildTreeFromFile(treeViewIRGroups);
			}
		}

		/// <summary>
		/// CopyCommandGroup treats nodSelected as a group node, reading its own index as the group
		/// index and its children as the commands.
		/// </summary>
		private void CntxtMenu2CopyGrp_Click(object sender, System.EventArgs e)
		{
			if(treeViewIRGroups.SelectedNode != null)
			{
				IRTree.nodSelected = treeViewIRGroups.SelectedNode;
			}
			CopyCommandGroup();
		}

		private void CntxtMenu2AddBtn_Click(object sender, System.EventArgs e)
		{
			AddItemCommand();
		}

		private void CntxtMenuLearn_Click(object sender, System.EventArgs e)
		{
			byte GrpIndex;
			byte ItmIndex;

			GrpIndex = (byte)IRTree.nodSelected.Parent.Index;
			ItmIndex = (byte)IRTree.nodSelected.Index;
			
			PluginManager.CmndGroupIndex=GrpIndex;
			PluginManager.CmndItemIndex=ItmIndex;
            // EventMode 0 is the normal learn mode, as the existing note says; the indices above
            // tell PluginManager which command to learn for.
            PluginManager.EventMode = 0; //Normal Mode
			PluginManager.EventLearn();
		}

		/// <summary>
		/// Turns LabelEdit off again, then saves the new text as a command name or a group name
		/// depending on the node's level. A null label means the edit was cancelled, and nothing is
		/// written.
		/// </summary>
		private void treeViewIRGroups_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			treeViewIRGroups.LabelEdit = false;
			IRTree.nodSelected = treeViewIRGroups.SelectedNode;

			if(e.Label != null)
			{
				IRTree.nodSelected.Text = e.Label;
				if(IRTree.nodSelected != null)
				{
					if(IRTree.nodSelected.Parent != null)
					{
						IRTree.SaveItemName(treeViewIRGroups, IRTree.nodSelected);
					}
					else
					{
						IRTree.SaveGroupName(treeViewIRGroups, IRTree.nodSelected);
					}
				}
			}
		}

		private void CntxtMenu2ExpandView_Click(object sender, System.EventArgs e)
		{
			EditExpandView();	
		}

		private void CntxtMenu2CollapseView_Click(object sender, System.EventArgs e)
		{
			EditCollapseView();
		}

		private void CntxtMenuDelete_Click(object sender, System.EventArgs e)
		{
			EditDelete();
		}

		private void CntxtMenu2DeleteGrp_Click(object sender, System.EventArgs e)
		{
			EditDelete();
		}

		private void FileMenuDisableIR_Click(object sender, System.EventArgs e)
		{
		}

		private void contextMenu2_Popup(object sender, System.EventArgs e)
		{
		}

		private void CntxtMenuRunCmnd_Click(object sender, System.EventArgs e)
		{
			byte GrpIndex;
			byte ItmIndex;
			
			GrpIndex = (byte)treeViewIRGroups.SelectedNode.Parent.Index;
			ItmIndex = (byte)treeViewIRGroups.SelectedNode.Index;
			IRTree.SelectedGrp = GrpIndex;
			IRTree.SelectedItm = ItmIndex;
			MessageManager.ButtonCfgState = (byte)0;
		}

		private void ToolsMenuPlugins_Click(object sender, System.EventArgs e)
		{
		}

		private void CntxtMenuDisable_Click(object sender, System.EventArgs e)
		{

            IRTree.ChangeItemState(IRTree.nodSelected, false);
			ChildCntxMenuEnableDisable();
		}

		private void CntxtMenuEnable_Click(object sender, System.EventArgs e)
		{
            
            IRTree.ChangeItemState(IRTree.nodSelected, true);
			ChildCntxMenuEnableDisable();
		}

		/// <summary>
		/// Keeps nodSelected and EditNode on the newly selected node, so a further click on it
		/// starts a rename. The Run toolbar image is image 4 (grey) for groups and 5 for commands,
		/// and the context menu and Enable/Disable entries follow the node type and state.
		/// </summary>
		private void treeViewIRGroups_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			const bool ENABLED = true;

			if (treeViewIRGroups != null)
			{
				if(treeViewIRGroups.SelectedNode != null)
				{
					IRTree.nodSelected = treeViewIRGroups.SelectedNode;

					treeViewIRGroups.SelectedNode = IRTree.nodSelected;
					IRTree.EditNode = IRTree.nodSelected;
					//  enable/disable edit operations based on using clicking in the control
					EnableDisableEditMenuItems();

					// process for folders
					if(treeViewIRGroups.SelectedNode.Parent == null)
					{
						toolBarTestCmnd.ImageIndex = 4;

						// set the selection type
						NodeChangeFromKeys=false;

						// set the cmnd tree view, menu style,
						// based on setting above
						treeViewIRGroups.ContextMenu = contextMenu2;

						// set the group enable/disable option
						if (IRTree.GetGroupState(treeViewIRGroups.SelectedNode)==ENABLED)
						{
							CntxtMenu2DisableGrp.Enabled=true;
							CntxtMenu2EnableGrp.Enabled=false;
						}
						else
						{
							CntxtMenu2DisableGrp.Enabled=false;
							CntxtMenu2EnableGrp.Enabled=true;
						}

						// set the selection border box, and the selection text info
						ShowGroupSelection();
					}
					// otherwise process items only
					else
					{
						toolBarTestCmnd.ImageIndex = 5;

						// set the cmnd tree view, menu style,
						// based on setting above
						treeViewIRGroups.ContextMenu = contextMenu1;

						// NodeChangeFromKeys is only true if using up and down keys to browse...
						if(NodeChangeFromKeys == true)
						{
							//clear the flag for next change
							NodeChangeFromKeys=false;

							ChildCntxMenuEnableDisable();
						}
					}
				}
			}
		}


		/// <summary>
		/// For a selected command, and not during a paste, enables whichever of Enable or Disable
		/// would change its state: a disabled command gets Enable, an enabled one gets Disable.
		/// </summary>
		private void ChildCntxMenuEnableDisable()
		{
			if ((IRTree.nodSelected != null) && (PasteActive == false) && (IRTree.nodSelected.Parent != null))
			{
				if (IRTree.GetItemState(treeViewIRGroups,IRTree.nodSelected)==false)
				{
					CntxtMenuEnable.Enabled=true;
					CntxtMenuDisable.Enabled=false;
				}
				else
				{
					CntxtMenuEnable.Enabled=false;
					CntxtMenuDisable.Enabled=true;
				}
			}
		}


		/// <summary>
		/// The context menu is detached while the label is edited; the selection handlers attach
		/// one again. The tree's edit box is found through TVM_GETEDITCONTROL and then limited to
		/// 40 characters.
		/// </summary>
		private void treeViewIRGroups_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			treeViewIRGroups.ContextMenu=null;

			IntPtr resultPtr;

			resultPtr = SendMessage(treeViewIRGroups.Handle, TVM_GETEDITCONTROL, IntPtr.Zero, IntPtr.Zero);

			// limit the rename box to 40 characters
			SendMessage(resultPtr, EM_SETLIMITTEXT, new IntPtr(40), IntPtr.Zero);
		}
                
		/// <summary>
		/// Records whether the window is maximised or normal for TrayRestore. On minimise with
		/// MinSysTray set the window leaves the taskbar, leaving only the tray icon; any other
		/// resize, once loading is done, rebuilds both trees and redoes the full panel layout.
		/// </summary>
		private void Form1_Resize(object sender, System.EventArgs e)
		{
			const bool FORM_MAXIMIZED = true;

			if(WindowState == FormWindowState.Maximized)
			{
				FormMaximised = FORM_MAXIMIZED;
			}
			else if (WindowState == FormWindowState.Normal)
			{
				FormMaximised = !FORM_MAXIMIZED;
			}

			if (WindowState == FormWindowState.Minimized)
			{
				if(VectirSettings.MinSysTray == true)
				{
					ShowInTaskbar = false;
				}
			}
			else
			{
				if(FormLoadedFlag == true)
				{
					IRTree.BuildTreeFromFile(treeViewIRGroups);
					SetupCntrl.PopluateTreeView();
					SizePanels(0);
				}
			}
		}

		/// <summary>
		/// Runs for every close path, including the menu and tray Exit: saves to DfltFileName,
		/// closes the plugins, then writes the settings to the registry. The close is never
		/// cancelled here.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			IRFile.SaveFile(DfltFileName);
			PluginManager.ClosePlugins();
			VectirSettings.UpdateRegistry();
		}

		private void EditMenuAddGrp_Click(object sender, System.EventArgs e)
		{
			AddGroupCommand();
		}

		private void EditMenuAddItm_Click(object sender, System.EventArgs e)
		{
			AddItemCommand();
		}

		private void treeViewIRGroups_Click(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Re-reads the tree view's selection into nodSelected and refreshes the Edit menu entries.
		/// </summary>
		private void treeViewIRGroups_LocationChanged(object sender, System.EventArgs e)
		{
			IRTree.nodSelected = treeViewIRGroups.SelectedNode;
			EnableDisableEditMenuItems();
		}

		private void EditMenuDeleteGrp_Click(object sender, System.EventArgs e)
		{
			RemoveSelectionCommand();
		}

		private void EditMenuDeleteItm_Click(object sender, System.EventArgs e)
		{
			RemoveSelectionCommand();
		}

		private void EditMenuEnableItm_Click(object sender, System.EventArgs e)
		{
            IRTree.ChangeItemState(IRTree.nodSelected, true);
		}

		private void EditMenuDisableItm_Click(object sender, System.EventArgs e)
		{
            IRTree.ChangeItemState(IRTree.nodSelected, false);
		}

		/// <summary>
		/// Syncs nodSelected just before the Edit menu opens, so New Command is enabled when a
		/// group is selected.
		/// </summary>
		private void EditMenu_Popup(object sender, System.EventArgs e)
		{
			IRTree.nodSelected = treeViewIRGroups.SelectedNode;
			EnableDisableEditMenuItems();
		}

		/// <summary>
		/// Disposing the tray icon removes it from the notification area once the window has
		/// closed.
		/// </summary>
		private void Form1_Closed(object sender, System.EventArgs e)
		{
			irSTrayIcon.Dispose();
		}

		/// <summary>
		/// EndEdit with true ends any label edit on the selected node and discards the typed text.
		/// </summary>
		private void treeViewIRGroups_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(IRTree.nodSelected != null)
			{
				IRTree.nodSelected.EndEdit(true);
			}
		}

		private void CntxtMenu2RenameGrp_Click(object sender, System.EventArgs e)
		{
			EditRename();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
            EditRename();
		}

		/// <summary>
		/// Expanding a group turns LabelEdit off, so the click that expanded it does not also begin
		/// a rename.
		/// </summary>
		private void treeViewIRGroups_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			treeViewIRGroups.LabelEdit = false;
		}

		private void tmrFormLoad_Tick(object sender, System.EventArgs e)
		{
		}

		private void treeViewIRGroups_Enter(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Only a group's state is changed, but the Enable and Disable entries are swapped for any
		/// selected node; ShowGroupSelection then refreshes the setup panel's selection display.
		/// </summary>
		private void CntxtMenu2DisableGrp_Click(object sender, System.EventArgs e)
		{
			const bool ENABLED = true;
			IRTree.nodSelected = treeViewIRGroups.SelectedNode;
			if(IRTree.nodSelected != null)
			{
				if(IRTree.nodSelected.Parent == null)
				{
					IRTree.ChangeGroupState(IRTree.nodSelected, !ENABLED);
				}
				CntxtMenu2DisableGrp.Enabled = false;
				CntxtMenu2EnableGrp.Enabled = true;

				ShowGroupSelection();
			}

		}

		private void CntxtMenu2EnableGrp_Click(object sender, System.EventArgs e)
		{
			const bool ENABLED = true;
			IRTree.nodSelected = treeViewIRGroups.SelectedNode;
			if(IRTree.nodSelected != null)
			{
				if(IRTree.nodSelected.Parent == null)
				{
					IRTree.ChangeGroupState(IRTree.nodSelected, ENABLED);
				}
				CntxtMenu2DisableGrp.Enabled = true;
				CntxtMenu2EnableGrp.Enabled = false;
				
				ShowGroupSelection();
			}
		}

		private void menuTrayExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void menuTrayEnable_Click(object sender, System.EventArgs e)
		{
            EnableVectir();
		}

		private void menuTrayDisable_Click(object sender, System.EventArgs e)
		{
			DisableVectir();
		}

		private void menuCopyBtn_Click(object sender, System.EventArgs e)
		{
			CopyCommandItem();
		}

		/// <summary>
		/// Both paste entries go through EditPaste, which picks a command or group paste from what
		/// was copied.
		/// </summary>
		private void menuPasteBtn_Click(object sender, System.EventArgs e)
		{
            EditPaste();
		}

		private void mnuItmNewGrp_Click(object sender, System.EventArgs e)
		{
			AddGroupCommand();
		}

		private void mnuItmPasteGrp_Click(object sender, System.EventArgs e)
		{
            EditPaste();
		}

		/// <summary>
		/// A command selection copies one command; a group selection copies the whole group with
		/// its commands.
		/// </summary>
		private void EditMenuCopy_Click(object sender, System.EventArgs e)
		{
			if (IRTree.nodSelected != null)
			{
				if (IRTree.nodSelected.Parent != null)
				{
					CopyCommandItem();
				}
				else
				{
					CopyCommandGroup();
				}
			}
		}

		private void EditMenuPaste_Click(object sender, System.EventArgs e)
		{
            EditPaste();
		}

		private void EditMenuDelete_Click(object sender, System.EventArgs e)
		{
			EditDelete();
		}

		private void EditMenuRename_Click(object sender, System.EventArgs e)
		{
            EditRename();
		}

        private void EditMenuExpand_Click(object sender, EventArgs e)
        {
            EditExpandView();
        }

        private void EditMenuCollapse_Click(object sender, System.EventArgs e)
        {
            EditCollapseView();
        }

		/// <summary>
		/// A successful open replaces the tree contents with a tree rebuilt from the loaded file; a
		/// cancelled or failed open leaves the tree as it was.
		/// </summary>
		private void FileMenuImport_Click(object sender, System.EventArgs e)
		{
			if(IRFile.OpenFile())
			{
				IRTree.BuildTreeFromFile(treeViewIRGroups);
			}
		}

		private void FileMenuExport_Click(object sender, System.EventArgs e)
		{
			IRFile.SaveFileAs();
		}

		/// <summary>
		/// Runs every 300 ms and restores a minimised window when MessageManager asks for it.
		/// Unlike TrayRestore it always restores to the normal size; the Resize handler then
		/// refills the cleared trees.
		/// </summary>
		private void UITimer_Tick(object sender, System.EventArgs e)
		{
			const bool RESTORE_FORM=true;

			if(MessageManager.RestoreRequest == RESTORE_FORM)
			{
				MessageManager.RestoreRequest=false;

				if(WindowState == FormWindowState.Minimized)
				{
					treeViewIRGroups.Nodes.Clear();
					treeViewSetup.Nodes.Clear();
					ShowInTaskbar = true;
					WindowState = FormWindowState.Normal;
				}
			}
		}

		private void FileMenuEnable_Click(object sender, System.EventArgs e)
		{
            EnableVectir();
		}

		private void FileMenuDisable_Click(object sender, System.EventArgs e)
		{
            DisableVectir();
		}

		private void ToolsMenuSettings_Click(object sender, System.EventArgs e)
		{
			VectirSettings.ShowSettingsDlg();
		}

		private void grpBxSetupMode_Enter(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Clearing EditNode means the first click after returning to the tree selects a node
		/// instead of starting a rename.
		/// </summary>
		private void treeViewIRGroups_Leave(object sender, System.EventArgs e)
		{
			IRTree.EditNode = null;
		}

		private void chkBxLrnSetup_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkBxLrnSetup.CheckState == CheckState.Checked)
			{
				VectirSettings.LearnOnSetup = true;
			}
			else
			{
				VectirSettings.LearnOnSetup = false;
			}
		}

		/// <summary>
		/// CheckedChanged fires for both the button being unchecked and the one being checked;
		/// testing Checked makes only the newly chosen mode act. SetupMode 1 shows the selected
		/// group as destination, or disables Setup and clears the text when nothing is selected.
		/// </summary>
		private void radioBtnAddGrp_CheckedChanged(object sender, System.EventArgs e)
		{
			const bool CHANGED=true;

			if(radioBtnAddGrp.Checked == CHANGED)
			{
				//Add to group
				VectirSettings.SetupMode = 1;
				
				// clear the setup contols
				if (IRTree.nodSelected != null)
				{
					ShowGroupSelection();
				}
				else
				{
					btnSetup.Enabled=false;
					ClearSelectionText();
				}
			}
		}

		private void radioBtnNewGrp_CheckedChanged(object sender, System.EventArgs e)
		{
			const bool CHANGED=true;

			if(radioBtnNewGrp.Checked == CHANGED)
			{
				//New Group
				VectirSettings.SetupMode = 0;
				SetNewGroupText();
			}
		}

		private void radioBtnAddCmnd_CheckedChanged(object sender, System.EventArgs e)
		{
			const bool CHANGED=true;

			if(radioBtnAddCmnd.Checked == CHANGED)
			{
				//Add a cmnd
				VectirSettings.SetupMode = 2;
				if(IRTree.GetSelectionType() == 2)
				{
					ShowCommandSelection();
				}
				else
				{
					ClearSelectionText();
				}

			}
		}

		/// <summary>
		/// A click on empty space gives a null node, which clears the source and disables Setup.
		/// </summary>
		private void treeViewSetup_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			SetupCntrl.SelectedNode=treeViewSetup.GetNodeAt(e.X, e.Y); 
			SetupTreeViewItemSelected();
		}

		/// <summary>
		/// Only child nodes of the setup tree count as a source; choosing a root node disables
		/// Setup. With a source chosen, Setup is enabled by mode: always in mode 0, when any node
		/// is selected in the command tree in mode 1, and when a command is selected in mode 2.
		/// When the mode's condition is not met the button keeps its earlier state.
		/// </summary>
		private void SetupTreeViewItemSelected()
		{
			const bool SELECTED=true;
			byte Mode;

			if(SetupCntrl.SelectedNode != null)
			{
				if(SetupCntrl.SelectedNode.Parent != null)
				{
					lblCmndSrc.Text = SetupCntrl.SelectedNode.Text;
					SetupCntrl.SourceSelectedFlag=SELECTED;

					Mode=VectirSettings.SetupMode;

					switch(Mode)
					{
							// Create new group
						case (byte)0:
							btnSetup.Enabled=true;
							break;
							// Add group where group is selected.
						case (byte)1:
							if(IRTree.nodSelected != null)
							{
								btnSetup.Enabled=true;
							}
							break;
							// Add item where item destination is selected.
						case (byte)2:
							if((IRTree.nodSelected != null) && (IRTree.nodSelected.Parent != null))
							{
								btnSetup.Enabled=true;
							}
							break;
					}
				}
				else
				{
					btnSetup.Enabled=false;
				}
			}
			else
			{
				lblCmndSrc.Text="";
				SetupCntrl.SourceSelectedFlag=!SELECTED;
				btnSetup.Enabled=false;
			}
		}

		private void treeViewSetup_Leave(object sender, System.EventArgs e)
		{
		}

		private void btnSetup_Click(object sender, System.EventArgs e)
		{
			SetupSelectedItem();
		}

		/// <summary>
		/// Switching the timer off and on again restarts its interval count from zero.
		/// </summary>
		private void btnRemove_Click(object sender, System.EventArgs e)
		{
            IRCommsTimer.Enabled = false;
            IRCommsTimer.Enabled = true;
		}

		// draw a border around the panel
		private void panelSetup_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			int CtrlWidth;
			int CtrlHeight;

			// BorderStyle is set to None so only the etched 3D border drawn below is visible; the
			// border uses the panel's own width and height.
			panelSetup.BorderStyle = BorderStyle.None;
			CtrlWidth = panelSetup.Width;
			CtrlHeight = panelSetup.Height;

            ControlPaint.DrawBorder3D(e.Graphics, 
                                      ClientRectangle.Left, ClientRectangle.Top, CtrlWidth, CtrlHeight,
                                      Border3DStyle.Etched);
		}

		private void splitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			SizePanels(1);// resize the contents of the panes on splitter move only
		}

		private void treeViewSetup_DoubleClick(object sender, System.EventArgs e)
		{
			SetupSelectedItem();
		}

		private void ToolsMenuRun_Click(object sender, System.EventArgs e)
		{
			RunCommand();
		}

		/// <summary>
		/// Copies the checkbox state into LearnOnSetup, which the timer tick reads to decide
		/// whether to start event learning after a command is added.
		/// </summary>
		private void chkBxLrnSetup_CheckedChanged_1(object sender, System.EventArgs e)
		{
			if (chkBxLrnSetup.CheckState == CheckState.Checked)
			{
				VectirSettings.LearnOnSetup = true;
			}
			else
			{
				VectirSettings.LearnOnSetup = false;
			}
		}

		private void treeViewSetup_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			SetupCntrl.SelectedNode=treeViewSetup.SelectedNode;
			SetupTreeViewItemSelected();
		}

		/// <summary>
		/// Pressing Enter in the setup tree runs the setup, the same as the Setup button or a
		/// double-click.
		/// </summary>
		private void treeViewSetup_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				SetupSelectedItem();
			}
		}

		/// <summary>
		/// Enter toggles the checkbox as well as the usual space bar.
		/// </summary>
		private void chkBxLrnSetup_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{

				if (chkBxLrnSetup.CheckState == CheckState.Checked)
				{
					chkBxLrnSetup.CheckState = CheckState.Unchecked;
				}
				else
				{
					chkBxLrnSetup.CheckState = CheckState.Checked;
				}
			}
		}

		private void treeViewIRGroups_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Only Up and Down set the flag; the AfterSelect that follows uses it to refresh the
		/// command Enable and Disable entries.
		/// </summary>
		private void treeViewIRGroups_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyValue == (int)Keys.Down || e.KeyValue == (int)Keys.Up)
			{
				NodeChangeFromKeys=true;
			}
		}

        private void HelpMenuAbout_Click(object sender, EventArgs e)
        {
            new AboutDialog().ShowDialog();
        }

        /// <summary>
        /// Shown modally, so the caller waits until the splash screen closes.
        /// </summary>
        private void ShowSplash()
        {
            Splash = new SplashScreen();
            Splash.ShowDialog();
        }

		private void Form1_Shown(object sender, EventArgs e)
		{
		}
		#endregion		
	}
}
