/*
 * Carries a code the device received to Received handlers.
 */
using System;

namespace USBUIRT.Control
{
	public class ReceivedEventArgs : EventArgs
	{

		private string _irCode;

		internal ReceivedEventArgs(string irCode)
		{
			this._irCode = irCode;
		}

		public string IRCode
		{
			get
			{
				return _irCode;
			}
		}
	}
}
