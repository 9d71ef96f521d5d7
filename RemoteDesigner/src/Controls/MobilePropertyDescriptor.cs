/*
 * Describes one editable property of a mobile control: display name, ID, declared type,
 * description, value, option list and enabled flag. Setting Value or Enabled raises
 * PropertyChanged, which is how controls hook range checks onto edits, and int-typed values are
 * normalised to int on every set. The copy constructor duplicates a descriptor by converting its
 * value according to PropertyType. The ItemsSourceType setter swaps in the matching LayoutOptions
 * list.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using Vectir.ControlLib.Controls;
using Vectir.ControlLib.Utility;

using RemoteDesigner.Controls.Layout;

namespace RemoteDesigner.Controls
{
    [Serializable]
    public class MobilePropertyDescriptor : INotifyPropertyChanged
    {
        private string name;
        private string id;
        private Type type;
        private string desc;
        private object propertyValue;
        private object itemsSource;
        private ItemsSourceType itemsSourceType;
        private bool enabled;

        public MobilePropertyDescriptor()
        { 
        
        }

        /// <summary>
        /// Copies fields directly, so no PropertyChanged is raised and the new descriptor starts
        /// with no subscribers. For string[] properties the value copied is the int selection
        /// index, not the option list.
        /// </summary>
        public MobilePropertyDescriptor(MobilePropertyDescriptor obj)
        {
            name = obj.Name;
            id = obj.ID;
            type = obj.PropertyType;
            desc = obj.Description;

            string valueString = "";
            try
            {
                // A null source value is left null with no type check.
                if (obj.Value != null)
                {
                    if (obj.PropertyType == typeof(string[]))
                    {
                        propertyValue = (int)obj.Value;
                    }
                    else if (obj.PropertyType == typeof(string))
                    {
                        propertyValue = (string)obj.Value;
                    }
                    else if (obj.PropertyType == typeof(int))
                    {
                        propertyValue = (int)obj.Value;
                    }
                    else if (obj.PropertyType == typeof(long))
                    {
                        propertyValue = (long)obj.Value;
                    }
                    else if (obj.PropertyType == typeof(System.Windows.Controls.Image))
                    {
                        // Properties declared with the WPF Image type carry a System.Drawing.Image
                        // value, which is passed through Graphics.DeepCopyImage before being
                        // stored.
                        System.Drawing.Image img = (System.Drawing.Image)obj.Value;
                        propertyValue = Graphics.DeepCopyImage((System.Drawing.Image)img);
                    }
                    else if (obj.PropertyType == typeof(List<System.Drawing.Image>))
                    {
                        List<System.Drawing.Image> imgList = (List<System.Drawing.Image>)obj.Value;
                        propertyValue = Graphics.DeepCopyImages(imgList);
                    }
                    else
                    {
                        VectirMessageBoxes.ShowError("Remote designer error! Unknown property type! - " + obj.PropertyType.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed cast lands here: the user sees the error and then the stack trace, the
                // copy carries on, and Value stays null.
                VectirMessageBoxes.ShowError("Remote designer error! - " + ex.Message + "\r\n" + obj.Name + " - " + valueString);
                VectirMessageBoxes.ShowError("Stack trace - " + ex.StackTrace);
            }

            itemsSource = obj.ItemsSource;
            // Uses the setter, not the field. For a listed type it replaces the itemsSource just
            // copied with the matching LayoutOptions list. Any other ItemsSourceType throws
            // outside the try block, aborting the copy.
            ItemsSourceType = obj.ItemsSourceType;

            enabled = obj.Enabled;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        public Type PropertyType
        {
            get { return type; }
            set { type = value; }
        }

        public string Description
        {
            get { return desc; }
            set { desc = value; }
        }

        public Object Value
        {
            get { return propertyValue; }
            set 
            { 
                // Value is stored first, then re-parsed for int properties: a string "20" or a
                // boxed long 20 both end up as int 20, while null or non-numeric text throws
                // before any change is raised. PropertyChanged fires on every set, even when the
                // value is unchanged, which is what lets handlers that reassign Value re-enter.
                propertyValue = value;
                if (PropertyType == typeof(int))
                {
                    propertyValue = int.Parse(propertyValue.ToString());
                }
                
                RaisePropertyChanged("Value");
            }
        }

        public Object ItemsSource
        {
            get { return itemsSource; }
            set 
            { 
                itemsSource = value;
                RaisePropertyChanged("ItemsSource");
            }
        }

        public ItemsSourceType ItemsSourceType
        {
            get { return itemsSourceType; }
            set
            {
                // Only the option list changes, and no PropertyChanged is raised, unlike the
                // ItemsSource setter. An unlisted value throws before itemsSourceType is updated,
                // leaving both fields as they were.
                switch (value)
                {
                    case ItemsSourceType.ColorOptions:
                        itemsSource = LayoutOptions.ColorOptions;
                        break;
                    case ItemsSourceType.HorizontalAlignmentOptions:
                        itemsSource = LayoutOptions.HorizontalAlignmentOptionList;
                        break;
                    case ItemsSourceType.MIDPFontFaceOptions:
                        itemsSource = LayoutOptions.MIDPFontFaceOptions;
                        break;
                    case ItemsSourceType.MIDPFontSizeOptions:
                        itemsSource = LayoutOptions.MIDPFontSizeOptions;
                        break;
                    case ItemsSourceType.MIDPFontStyleOptions:
                        itemsSource = LayoutOptions.MIDPFontStyleOptions;
                        break;
                    case ItemsSourceType.MIDPFontWeightOptions:
                        itemsSource = LayoutOptions.MIDPFontWeightOptions;
                        break;
                    case ItemsSourceType.OrientationOptions:
                        itemsSource = LayoutOptions.OrientationOptions;
                        break;
                    case ItemsSourceType.RepeatOptions:
                        itemsSource = LayoutOptions.RepeatOptions;
                        break;
                    case ItemsSourceType.TextAlignmentOptions:
                        itemsSource = LayoutOptions.TextAlignmentOptions;
                        break;
                    case ItemsSourceType.VerticalAlignmentOptions:
                        itemsSource = LayoutOptions.VerticalAlignmentOptionList;
                        break;
                    default:
                        throw new Exception("Unknown items source type in MobilePropertyDescriptor.");
                }

                itemsSourceType = value;
            }
        }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                RaisePropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Not serialized, so handlers are never carried with a serialized descriptor.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string name)
		{
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null invocation.
            PropertyChangedEventHandler evt = this.PropertyChanged;
			if (evt != null)
            {
				evt (this, new PropertyChangedEventArgs(name));
            }
		}
    }
}
