/*
 * Event data for a Y-position change: a flag, fixed at construction, telling whether the event is
 * raised before the change, and a settable new Y.
 */
using System;

namespace RemoteDesigner.Controls
{
    public class YPosChangedEventArgs : EventArgs
    {
        private bool _beforeYChange;
        private int _newY;

        public YPosChangedEventArgs(bool beforeYChange)
        {
            _beforeYChange = beforeYChange;
        }

        public bool BeforeYChange
        {
            get
            {
                return _beforeYChange;
            }
        }

        /// <summary>
        /// Stays 0 until a raiser or handler sets it.
        /// </summary>
        public int NewY
        {
            get
            {
                return _newY;
            }
            set
            {
                _newY = value;
            }
        }
    }
}
