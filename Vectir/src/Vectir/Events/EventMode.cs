using System;

namespace Vectir.Events {
	/// <summary>
	/// Flags to tell the EventDialog what mode it should be running in.
	/// </summary>
	public enum EventMode
	{
		// The dialog is being asked to add a new entry to the drop down list
		// of allowable events a Command can have.
		Allow,

		// The dialog is being asked to remove an existing (or new) entry to the
		// drop down list of allowable events a Command can have.
		Disallow,

		// The dialog is being asked to setup a specific event. This occurs when
		// the user has selected the Setup button from one of the drop down settings
		// entries in the left-hand TreeView.
		Setup
	}
}
