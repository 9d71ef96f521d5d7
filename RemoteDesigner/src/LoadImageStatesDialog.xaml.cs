/*
 * Lets the user build an ordered list of images, one per state, labelled "State 1", "State 2" and
 * so on by position, and hands them back through GetImages once the dialog closes. The list lives
 * in an ImageStatesViewModel that is the window's DataContext. Add, Change and Delete act on that
 * list, and Add and Change both go through LoadImage to pick a file and decode it. The dialog owns
 * the images while it is open: it disposes any image it replaces or deletes, and it disposes every
 * image in the list on Cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Vectir.ControlLib.Controls;

namespace RemoteDesigner
{
    public partial class LoadImageStatesDialog : VectirWindow
    {
        /// <summary>
        /// Holds the ImageStates collection that the window binds to, so adding or removing items
        /// here updates the list on screen.
        /// </summary>
        private ImageStatesViewModel viewModel = new ImageStatesViewModel();

        /// <summary>
        /// Starts as the folder passed in by the caller and is updated by LoadImage after each file
        /// pick, so the caller can read it back and reuse it next time.
        /// </summary>
        public string LastFileDialogDirectory { get; private set; }

        public LoadImageStatesDialog(string lastFileDialogDirectory)
        {
            InitializeComponent();
            this.LastFileDialogDirectory = lastFileDialogDirectory;

            // The collection is created before DataContext is set, so the bindings never see a
            // null list.
            viewModel.ImageStates = new System.Collections.ObjectModel.ObservableCollection<ImageStateViewModel>();
            this.DataContext = viewModel;
        }

        public LoadImageStatesDialog(IEnumerable<System.Drawing.Image> images, string lastFileDialogDirectory)
        {
            InitializeComponent();
            this.LastFileDialogDirectory = lastFileDialogDirectory;
            viewModel.ImageStates = new System.Collections.ObjectModel.ObservableCollection<ImageStateViewModel>();
            this.DataContext = viewModel;

            foreach (System.Drawing.Image image in images)
            {
                // Labels follow the insertion order: with three images, the labels are State 1,
                // State 2 and State 3.
                ImageStateViewModel imVm = new ImageStateViewModel { Description = "State " + (viewModel.ImageStates.Count + 1), Image = image };
                viewModel.ImageStates.Add(imVm);
            }
        }      

        /// <summary>
        /// This is a lazy iterator, so the images are read from the list only when the caller
        /// enumerates it. It gives the same image objects in their current order, and after Cancel
        /// those objects have already been disposed.
        /// </summary>
        public IEnumerable<System.Drawing.Image> GetImages()
        {
            foreach (var isvm in viewModel.ImageStates)
            {
                yield return isvm.Image;
            }
        }   

        private void btnAddImage_Click(object sender, RoutedEventArgs e)
        {
            LoadImage();
        }

        private void btnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;

            //dispose images
            foreach (var isvm in viewModel.ImageStates)
            {
                // Cancel disposes every image in the list, including any passed into the
                // constructor, so the caller must not use them afterwards.
                isvm.Image.Dispose();
            }

            this.Close();
        }

        private void btnOKClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void btnChange_Click(object sender, RoutedEventArgs e)
        {
            var imageStateVm = GetImageStateVmFromSender(sender);
            LoadImage(imageStateVm);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var imageStateVm = GetImageStateVmFromSender(sender);
            // The item is removed from the list before its image is disposed, so the bound view no
            // longer shows an image that is being released; any exception from Dispose is ignored.
            viewModel.ImageStates.Remove(imageStateVm);
            try
            {
                imageStateVm.Image.Dispose();
            }

            catch (Exception) { }

            //update descriptions
            foreach (var isvm in viewModel.ImageStates)
            {
                // Labels are renumbered by position: deleting State 2 out of three renames the old
                // State 3 to State 2.
                isvm.Description = "State " + (viewModel.ImageStates.IndexOf(isvm) + 1);
            }
        }

        /// <summary>
        /// With no argument it appends a new state; with an existing item it replaces that item's
        /// image. If the user cancels the file picker, or decoding fails, img stays null and the
        /// list is left unchanged.
        /// </summary>
        private void LoadImage(ImageStateViewModel imageStateVm = null)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();

            //get file from disk
            Stream fileStream = null;
            System.Drawing.Image img = null;
            // A remembered folder is applied only if it still exists on disk.
            if (LastFileDialogDirectory != null && Directory.Exists(LastFileDialogDirectory))
            {
                openFileDialog.InitialDirectory = LastFileDialogDirectory;
            }

            openFileDialog.Filter = "Image Files (*.png, *.jpg, *.jpeg)|*.png;*.jpg;*.jpeg";

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if ((fileStream = openFileDialog.OpenFile()) != null)
                {
                    //load the image as png
                    try
                    {
                        System.Drawing.Image tmpImg = System.Drawing.Image.FromStream(fileStream);
                        MemoryStream ms = new MemoryStream();
                        tmpImg.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        // The image is re-encoded as PNG into a MemoryStream so that the file
                        // stream can be closed at once; GDI+ needs the stream an image was loaded
                        // from to stay open for as long as the image is used.
                        img = System.Drawing.Image.FromStream(ms);
                        
                        tmpImg.Dispose(); tmpImg = null;
                        //ms stays open for the life of img
                    }
                    catch (Exception ex)
                    {
                        VectirMessageBoxes.ShowError("Error loading image - " + ex.Message);
                    }
                    finally
                    {
                        fileStream.Dispose();
                    }
                }

                //remember the directory
                LastFileDialogDirectory = System.IO.Path.GetDirectoryName(openFileDialog.FileName);
            }

            // The previous image is disposed only after the new one is in place, and only if it is
            // a different object.
            if (img != null && imageStateVm == null)
            {
                ImageStateViewModel imVm = new ImageStateViewModel();
                imVm.Description = "State " + (viewModel.ImageStates.Count + 1);
                imVm.Image = img;
                viewModel.ImageStates.Add(imVm);
            }

            else if (img != null && imageStateVm != null)
            {
                System.Drawing.Image oldImg = imageStateVm.Image;
                imageStateVm.Image = img;
                if (oldImg != null && oldImg != img)
                {
                    oldImg.Dispose();
                }
            }
        }

        /// <summary>
        /// This assumes a fixed XAML nesting of Button inside StackPanel inside Grid, with the
        /// Grid's DataContext being the row's ImageStateViewModel; any other layout makes a cast
        /// return null and the next access throws.
        /// </summary>
        private ImageStateViewModel GetImageStateVmFromSender(object sender)
        {
            Button btn = sender as Button;
            StackPanel sp = btn.Parent as StackPanel;
            Grid grid = sp.Parent as Grid;
            ImageStateViewModel imageStateVm = grid.DataContext as ImageStateViewModel;
            return imageStateVm;
        }

    }
}
