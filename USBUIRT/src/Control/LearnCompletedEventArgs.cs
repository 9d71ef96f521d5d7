/*
 * Carries an asynchronous learn's outcome to LearnCompleted handlers: Code is the learned code, or
 * null when the learn was cancelled or failed; Error is null unless the device reported a failure.
 */
using System;

namespace USBUIRT.Control
{
	public class LearnCompletedEventArgs : EventArgs
	{

		private string _code;
		private bool _cancelled;
		private string _error;
		private object _userState;

		internal LearnCompletedEventArgs(string code, bool cancelled, string error, object userState)
		{
			this._code = code;
			this._cancelled = cancelled;
			this._error = error;
			this._userState = userState;
		}

		#region "Properties"

		public string Code
		{
			get
			{
				return _code;
			}
		}

		public bool Cancelled
		{
			get
			{
				return _cancelled;
			}
		}

		public string Error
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
