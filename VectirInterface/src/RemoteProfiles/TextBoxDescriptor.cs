/*
 * Describes a text box control whose text can be replaced or extended by values from a data
 * source. Assigning Text also sets the base text. SetData then builds the shown text from that
 * base and the incoming value according to DataSourceTextMode, so repeated updates do not pile up
 * on one another.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace VectirInterface.RemoteProfiles
{
    public enum DataSourceTextMode
    {
        Overwrite,
        Append,
        Prefix
    }

    public class TextBoxDescriptor : ControlDescriptor
    {
        private Color textColor;

        private MIDPFont midpFont;

        private String text;
        /// <summary>
        /// Written only by the Text setter, so it stays null until Text is assigned, because the
        /// constructor sets the text field directly.
        /// </summary>
        private String defaultText;
        private TextAlignment textAlignment;
        private DataSourceTextMode dataSourceTextMode;

        public TextBoxDescriptor()
            : base()
        {
            textColor = System.Windows.Media.Colors.Black;
            midpFont = new MIDPFont(MIDPFontFace.Proportional, MIDPFontSize.Medium, MIDPFontStyle.Plain, MIDPFontWeight.Normal);

            // dataSourceTextMode keeps its default, Overwrite, the first enum member.
            textAlignment = TextAlignment.Left;
            text = "";
        }

        public Color TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }

        public MIDPFont Font
        {
            get
            {
                return midpFont;
            }
            set
            {
                midpFont = value;
            }
        }

        public String Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                defaultText = value;
            }
        }

        public TextBoxWrapping TextBoxWrapping { get; set; }


        public TextAlignment TextAlignment
        {
            get
            {
                return textAlignment;
            }
            set
            {
                textAlignment = value;
            }
        }

        public DataSourceTextMode DataSourceTextMode
        {
            get
            {
                return dataSourceTextMode;
            }
            set
            {
                dataSourceTextMode = value;
            }
        }

        /// <summary>
        /// Example: with Text = "Vol: " and Append, an int 42 gives "Vol: 42", and a later 43 gives
        /// "Vol: 43", not "Vol: 4243". With Text = "%" and Prefix, 42 gives "42%".
        /// </summary>
        public override void SetData(DataSourceDataWrapper data)
        {
            String dataStr = String.Empty;


            // Only string, int and double are converted, and numbers use ToString() with the
            // current culture. Any other type leaves dataStr empty, so Overwrite then blanks the
            // text.
            if (data.DataType == typeof(string))
            {
                dataStr = data.StringData;
            }
            else if (data.DataType == typeof(int))
            {
                dataStr = data.IntegerData.ToString();
            }
            else if (data.DataType == typeof(double))
            {
                dataStr = data.DoubleData.ToString();
            }

            switch(dataSourceTextMode)
            {
                case DataSourceTextMode.Overwrite:
                // Any mode value not listed below falls through to Overwrite.
                default:

                    text = dataStr;

                    break;

                case DataSourceTextMode.Append:

                    // If Text was never assigned, defaultText is null; string concatenation treats
                    // it as empty, so Append and Prefix then give just the value.
                    text = defaultText + dataStr;

                    break;

                case DataSourceTextMode.Prefix:

                    text = dataStr + defaultText;

                    break;
            }
        }

        public override Type GetControlType()
        {
            return typeof(TextBoxDescriptor);
        }
    }
}
