using System.Media;
using System.Windows;

namespace Vectir.ControlLib.Controls
{
    /// <summary>
    /// The message boxes the program, the designer and the plug-ins show.
    /// </summary>
    public static class VectirMessageBoxes
    {
        public static void WarningBeep()
        {
            SystemSounds.Exclamation.Play();
        }

        public static MessageBoxResult ShowWarning(string message)
        {
            return MessageBox.Show(message, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static MessageBoxResult ShowError(string message)
        {
            return MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public static MessageBoxResult ShowWarningYesNo(string message)
        {
            return MessageBox.Show(message, "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning);
        }

        public static MessageBoxResult ShowWarningOkCancel(string message)
        {
            return MessageBox.Show(message, "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
        }
    }
}
