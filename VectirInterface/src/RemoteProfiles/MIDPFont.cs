/*
 * Four serializable enums give the face, size, style and weight from which a MIDPFont is built;
 * ProfileMenu and TextBoxDescriptor pass one value of each to its constructor.
 */
using System;

namespace VectirInterface.RemoteProfiles
{
    [Serializable]
    public enum MIDPFontFace
    {
        Proportional,
        Monospace,
        System
    }

    [Serializable]
    public enum MIDPFontSize
    {
        Small,
        Medium,
        Large
    }

    [Serializable]
    public enum MIDPFontStyle
    {
        Plain,
        Italic,
        Underlined,
        ItalicUnderlined
    }

    [Serializable]
    public enum MIDPFontWeight
    {
        Normal,
        Bold
    }      
}
