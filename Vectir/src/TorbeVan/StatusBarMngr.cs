/*
 * Stores the Form1 instance passed to its constructor, next to a public tick count.
 */
using TorbeVan;

namespace TorbeVan
{
	public class StatusBarMngr
	{

		#region objects and variables
		
		public int NumTicks;
		public Form1 objTorbeVan;
		
		#endregion


		#region constructor and formload

		public StatusBarMngr(Form1 Form)
		{
			objTorbeVan=Form;
		}

		#endregion
		
	}
}
