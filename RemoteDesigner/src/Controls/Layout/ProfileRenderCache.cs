/*
 * Plain holder for image bytes, a screen size, and two lists of mobile controls split into
 * standard and dialog sets.
 */
namespace RemoteDesigner.Controls.Layout
{
    using System.Collections.Generic;
    using System.Windows;
    using Vectir.ControlLib.Controls;

    public class ProfileRenderCache
    {
        public byte[] ProfileImageBytes {get;set;}
        public Size ScreenSize {get;set;}
        public List<MobileControl> StandardControls { get; set; }
        public List<MobileControl> DialogControls { get; set; }
    }
}
