using System.Windows;
using Vectir.ConfigTreeView;
using Vectir.ConfigTreeView.Config;
using Vectir.ControlLib.Controls;
using VectirInterface.RemoteProfiles;

namespace Vectir.RemoteProfiles
{
    /// <summary>
    /// The name and the picture settings of a desktop profile: a new one (its name checked as a new
    /// node's name) or an existing one (its name checked as the node's new name).
    /// </summary>
    public partial class DesktopProfileDialog : VectirWindow
    {
        private readonly CheckNodeNameDelegate checkNodeName;
        private readonly CheckEditedNodeNameDelegate checkEditedNodeName;
        private readonly ConfigNode editedNode;

        public DesktopProfileDialog(CheckNodeNameDelegate checkNodeName)
        {
            this.checkNodeName = checkNodeName;
            PrepareDialog(this);
            InitializeComponent();
            ShowSettings(new DesktopSettings());
        }

        public DesktopProfileDialog(ConfigNode node, CheckEditedNodeNameDelegate checkEditedNodeName)
        {
            this.checkEditedNodeName = checkEditedNodeName;
            editedNode = node;
            PrepareDialog(this);
            InitializeComponent();
            ProfileName = node.ItemName;
            ShowSettings(node.RmteProfile.DesktopProfileSettings);
        }

        public string ProfileName
        {
            get { return textBoxName.Text.Trim(); }
            set { textBoxName.Text = value; }
        }

        public int ImageQuality
        {
            get { return ReadNumber(textBoxImageQuality); }
        }

        public int Zoom
        {
            get { return ReadNumber(textBoxZoom); }
        }

        public int MaxImageSize
        {
            get { return ReadNumber(textBoxMaxImageSize); }
        }

        public bool Grayscale
        {
            get { return checkBoxGrayscale.IsChecked == true; }
        }

        private void ShowSettings(DesktopSettings settings)
        {
            textBoxImageQuality.Text = settings.ImageQuality.ToString();
            textBoxZoom.Text = settings.InitialZoom.ToString();
            textBoxMaxImageSize.Text = settings.MaxImageSize.ToString();
            checkBoxGrayscale.IsChecked = settings.Grayscale;
        }

        private static int ReadNumber(System.Windows.Controls.TextBox textBox)
        {
            int value;
            int.TryParse(textBox.Text, out value);
            return value;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (ProfileName.Length == 0)
            {
                VectirMessageBoxes.ShowWarning("The Name cannot be empty.");
                return;
            }
            bool nameOk = editedNode == null ? checkNodeName(ConfigNodeType.RemoteProfile, ProfileName) : checkEditedNodeName(editedNode, ProfileName);
            if (nameOk)
            {
                DialogResult = true;
            }
        }
    }
}
