/*
 * Dialog for creating or editing a context menu's name, file-type scope, custom type list and
 * global flag. The parameterless constructor starts empty, and ContextMenuDesign stays null until
 * OK creates one. The other constructor loads an existing design into the controls. The OK handler
 * writes the controls back into ContextMenuDesign and closes with DialogResult true, unless Custom
 * is chosen with no types entered. The caller reads the name separately through GetMenuName.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Vectir.ControlLib.Controls;

namespace RemoteDesigner.Menu
{
    public partial class ContextMenuDialog : VectirWindow
    {
		public ContextMenuDialog()
        {
            InitializeComponent();
            // The file-type radio buttons start disabled; the Global checkbox handlers switch them
            // on and off.
            SetRadioButtonEnabledState(false);
        }

        public ContextMenuDialog(string contextMenuName, ContextMenuDesign contextMenuDesign)
        {
            InitializeComponent();
            SetRadioButtonEnabledState(false);
            this.Title = "Edit Context Menu";
            this.ContextMenuDesign = contextMenuDesign;
            textBoxName.Text = contextMenuName;           
                    
            // A ContextMenuFileTypes value outside these four cases leaves every radio button
            // unchecked.
            switch (this.ContextMenuDesign.ContextMenuFileTypes)
            {
                case VectirInterface.ContextMenuFileTypes.AllFilesAndFolders:
                    radioBtnAllFilesAndFolders.IsChecked = true;
                    break;

                case VectirInterface.ContextMenuFileTypes.Folders:
                    radioBtnFolders.IsChecked = true;
                    break;

				case VectirInterface.ContextMenuFileTypes.Custom:
                    radioBtnCustomFiles.IsChecked = true;
                    break;

                case VectirInterface.ContextMenuFileTypes.MediaFiles:
                    radioBtnMediaFiles.IsChecked = true;
                    break;           
            }

            chkBxGlobal.IsChecked = contextMenuDesign.GlobalMenu;
            // The custom types are set after the radio button, so the text is not cleared by the
            // Custom radio's Unchecked handler, which empties the box.
            textBoxCustomTypes.Text = contextMenuDesign.CustomFileTypes;    
        }

        public ContextMenuDesign ContextMenuDesign { get; set; }

        public string GetMenuName()
        {
            // The name is trimmed but not stored on ContextMenuDesign; the caller must take it
            // from here.
            return textBoxName.Text.Trim();
        }
 
        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
        private void btnOKClick(object sender, RoutedEventArgs e)
        {
            // A new design is created only here, so a dialog opened for a new menu yields a design
            // only after OK.
            if (this.ContextMenuDesign == null)
            {
                this.ContextMenuDesign = new ContextMenuDesign();
            }

            //set the file types from the selected option
            if (radioBtnAllFilesAndFolders.IsChecked == true)
            {
                this.ContextMenuDesign.ContextMenuFileTypes = VectirInterface.ContextMenuFileTypes.AllFilesAndFolders;
            }

            else if (radioBtnFolders.IsChecked == true)
            {
                this.ContextMenuDesign.ContextMenuFileTypes = VectirInterface.ContextMenuFileTypes.Folders;
            }

            else if (radioBtnMediaFiles.IsChecked == true)
            {
                this.ContextMenuDesign.ContextMenuFileTypes = VectirInterface.ContextMenuFileTypes.MediaFiles;
            }

            else if (radioBtnCustomFiles.IsChecked == true)
            {
				this.ContextMenuDesign.ContextMenuFileTypes = VectirInterface.ContextMenuFileTypes.Custom;
            }

            bool valid = true;
			if (this.ContextMenuDesign.ContextMenuFileTypes == VectirInterface.ContextMenuFileTypes.Custom)
            {
                string tp = textBoxCustomTypes.Text.Trim();

                // When the Custom text is blank, a warning is shown and the dialog stays open, but
                // the file type and GlobalMenu set above are already written to the design.
                if (tp.Length == 0)
                {
                    VectirMessageBoxes.ShowWarning("Please enter at least one custom file type");
                    valid = false;
                }

                else
                {
                    this.ContextMenuDesign.CustomFileTypes = tp;
                }
            }

			//custom types not required
			else
			{
				// Any other file type clears CustomFileTypes, so no stale custom list is kept.
				this.ContextMenuDesign.CustomFileTypes = string.Empty;
			}

            this.ContextMenuDesign.GlobalMenu = chkBxGlobal.IsChecked == true;

            if (valid)
            {
                this.DialogResult = true;
                this.Close();
            }
        }

        private void radioBtnCustomFiles_Checked(object sender, RoutedEventArgs e)
        {
            textBoxCustomTypes.IsEnabled = true;
        }
        private void radioBtnCustomFiles_Unchecked(object sender, RoutedEventArgs e)
        {
            textBoxCustomTypes.IsEnabled = false;
            // Clearing the text whenever Custom is deselected means OK only ever saves custom
            // types that belong to the Custom option.
            textBoxCustomTypes.Text = string.Empty;
        }

        private void chkBxGlobal_Checked(object sender, RoutedEventArgs e)
        {
            SetRadioButtonEnabledState(true);
        }
        private void chkBxGlobal_Unchecked(object sender, RoutedEventArgs e)
        {
            SetRadioButtonEnabledState(false);
        }

        /// <summary>
        /// Controls only whether the four scope radio buttons can be used; their checked state is
        /// left unchanged.
        /// </summary>
        private void SetRadioButtonEnabledState(bool isEnabled)
        {
            radioBtnAllFilesAndFolders.IsEnabled = isEnabled;
            radioBtnFolders.IsEnabled = isEnabled;
            radioBtnMediaFiles.IsEnabled = isEnabled;
            radioBtnCustomFiles.IsEnabled = isEnabled;
        }

    }
}
