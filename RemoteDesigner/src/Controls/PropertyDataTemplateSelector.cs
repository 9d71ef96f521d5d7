/*
 * Chooses which editor template the property grid uses for a MobilePropertyDescriptor. Checks run
 * in a fixed order: exact IDs first, then any ID containing a colour word, then the declared
 * PropertyType, so an ID rule always beats a type rule. Anything unmatched falls back to
 * TextBoxTemplate, including null items, non-descriptor items and types such as long without a
 * colour ID. A template property left unset makes the selector return null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RemoteDesigner.Controls
{
    public class PropertyDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TextBoxTemplate
        {
            get;set;
        }
            
        public DataTemplate NumberTextBoxTemplate
        {
            get;set;
        }

        public DataTemplate ComboBoxTemplate
        {
            get;set;
        }

        public DataTemplate SelectImageTemplate
        {
            get; set;
        }

        public DataTemplate EditHelpDialogTemplate
        {
            get;
            set;
        }

        public DataTemplate SelectColourTemplate
        {
            get;
            set;
        }

        public DataTemplate SelectFontTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate template = TextBoxTemplate;

            if (item != null && item is MobilePropertyDescriptor)
            {
                MobilePropertyDescriptor property = item as MobilePropertyDescriptor;

                if (property.ID == "dialogText" )
                {
                    template = EditHelpDialogTemplate;
                }
                else if (property.ID == "buttonFont")
                {
                    template = SelectFontTemplate;
                }
                else if 
                (
                    property.ID.Contains("Color") 
                    || property.ID.Contains("color") 
                    || property.ID.Contains("Colour")
                    || property.ID.Contains("colour")
                )
                {
                    // Matching is case-sensitive, hence the four spellings. titleTextColor, typed
                    // long, lands here, while a long-typed ID without one of these words gets the
                    // text box.
                    template = SelectColourTemplate;
                }
                else if (property.PropertyType == typeof(int))
                {
                    // int descriptors such as fontSizePixels get the numeric box; their Value
                    // setter also parses the entered text to int.
                    template = NumberTextBoxTemplate;
                }
                else if (property.PropertyType == typeof(string))
                {
                    template = TextBoxTemplate;
                }
                else if(property.PropertyType == typeof(string[]))
                {
                    template = ComboBoxTemplate;  
                }
                else if(property.PropertyType == typeof(System.Windows.Controls.Image))
                {
                    template =  SelectImageTemplate;
                }
                else if(property.PropertyType == typeof(List<System.Drawing.Image>))
                {
                    template = SelectImageTemplate;
                }
            }

            return template;
        }
    }
}
