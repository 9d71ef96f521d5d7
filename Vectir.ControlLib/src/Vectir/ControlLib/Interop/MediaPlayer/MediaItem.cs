/*
 * Pairs a display name and a URI with an integer ID, all plain settable properties with no
 * validation; an unset ID stays zero and unset strings stay null.
 */
using System;

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public class MediaItem
    {
        private string name;
        private string uri;
        private int id;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Uri
        {
            get { return uri; }
            set { uri = value; }
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }
    }
}
