/*
 * Declares a parameterless delegate and the enumerations for remote profile kind, text alignment,
 * menu kind and text box wrapping; they hold only named values and carry no behavior.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using System.Windows;
using System.Security.Permissions;
using VectirInterface.RemoteProfiles;

namespace VectirInterface.RemoteProfiles
{
    #region Enums

    /// <summary>
    /// Matches any method that takes no arguments and returns nothing.
    /// </summary>
    public delegate void MethodInvoker();

    [Serializable]
    public enum RemoteProfileType
    {
        Custom,
        Desktop,
    }

    [Serializable]
    public enum TextAlignment
    {
        Left,
        Center,
        Right,
    }

    public enum MenuType
    {
        Fixed,
        Databound,
        FileBrowser,
    }

    [Serializable]
    public enum TextBoxWrapping
    {
        AutoScroll,
        Wrap,
        NoWrap,
    }

    #endregion
}
