/*
 * Carries an asynchronous transmit's outcome to TransmitCompleted handlers: Error is null on
 * success, and UserState returns the object given to the constructor.
 */
using System;

namespace USBUIRT.Control
{
	/// <exclude />
	public class TransmitCompletedEventArgs : EventArgs
	{

		private Exception _error;
		private object _userState;

		internal TransmitCompletedEventArgs(Exception error, object userState)
		{
			this._error = error;
			this._userState = userState;
		}

		#region "Properties"

		public Exception Error
		{
			get
			{
				return _error;
			}
		}

		public object UserState
		{
			get
			{
				return _userState;
			}
		}

		#endregion
		}
}
