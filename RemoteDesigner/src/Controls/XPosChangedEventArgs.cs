/*
 * Event data for an X-position change: a flag, fixed at construction, telling whether the event is
 * raised before the change, and a settable new X.
 */
using System;

namespace RemoteDesigner.Controls
{
    public class XPosChangedEventArgs : EventArgs
    {
        private bool _beforeXChange;
        private int _newX;

        public XPosChangedEventArgs(bool beforeXChange)
        {
            _beforeXChange = beforeXChange;
        }

        public bool BeforeXChange
        {
            get
            {
                return _beforeXChange;
            }
        }

        /// <summary>
        /// Stays 0 until a raiser or handler sets it.
        /// </summary>
        public int NewX
        {
            get
            {
                return _newX;
            }
            set
            {
                _newX = value;
            }
        }
    }
}
