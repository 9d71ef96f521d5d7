/*
 * Edits a remote profile's name, version, author and description. The constructor copies the given
 * metadata object's values into text boxes. Apply validates them and writes trimmed values back
 * into that same object before closing with true. Cancel leaves the object untouched, and
 * GetRemoteMetadata returns the instance that was passed in.
 */
namespace RemoteDesigner
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using VectirInterface;
  using Vectir.ControlLib.Controls;
  
  /// <summary>
  /// Interaction logic for MetaDataDialog.xaml
  /// </summary>
  public partial class MetadataDialog : VectirWindow
  {
    VectirInterface.RemoteMetadata remotemetadata;

    /// <summary>
    /// Initializes a new instance of the <see cref="MetadataDialog"/> class.
    /// </summary>
    /// <param name="metadata">The metadata.</param>
    public MetadataDialog(VectirInterface.RemoteMetadata metadata)
    {
      InitializeComponent();
      this.remotemetadata = metadata;
      txtBoxName.Text = metadata.RemoteProfileName;
      // Shown in its dotted string form, for example 1.0.2.
      txtBoxVersion.Text = metadata.Version.ToString();
      txtBoxAuthor.Text = metadata.Author.ToString();
      txtBoxDescription.Text = metadata.Description.ToString();
    }

    /// <summary>
    /// Gets the remote metadata.
    /// </summary>
    public VectirInterface.RemoteMetadata GetRemoteMetadata()
    {
      return this.remotemetadata;
    }

    /// <summary>
    /// Handles the Click event of the btnApply control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void btnApplyClick(object sender, RoutedEventArgs e)
    {
      // An empty name stops Apply with a warning and leaves the dialog open.
      if (txtBoxName.Text.Trim().Length == 0)
      {
        VectirMessageBoxes.ShowWarning("Please enter a remote name");
        return;
      }

      // Nothing is written until the version parses, so a rejected version leaves every metadata
      // field unchanged.
      if (this.CheckVersion())
      {
        this.remotemetadata.RemoteProfileName = txtBoxName.Text.Trim();
        // Parsed again from the same text that CheckVersion has just accepted.
        this.remotemetadata.Version = new Version(txtBoxVersion.Text);
        this.remotemetadata.Author = txtBoxAuthor.Text.Trim();
        this.remotemetadata.Description = txtBoxDescription.Text.Trim();

        this.DialogResult = true;
        this.Close();
      }
    }

    /// <summary>
    /// Checks the version.
    /// </summary>
    private bool CheckVersion()
    {
      if (txtBoxVersion.Text.Length == 0)
      {
        VectirMessageBoxes.ShowWarning("Please enter a version number");
        return false;
      }
      try
      {
        // System.Version accepts two to four dot-separated non-negative integers, so 1.0.2 passes,
        // while 1 or 1.x throws and is reported as invalid.
        Version tmpVersion = new Version(txtBoxVersion.Text);
      }
      catch (Exception)
      {
        VectirMessageBoxes.ShowWarning("Please enter a valid version number (i.e. 1.0.2)");
        return false;
      }

      return true;
    }

    /// <summary>
    /// Handles the Click event of the btnCancel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void btnCancelClick(object sender, RoutedEventArgs e)
    {
      this.DialogResult = false;
      this.Close();
    }
  }
}
