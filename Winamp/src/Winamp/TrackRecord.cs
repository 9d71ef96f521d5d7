/*
 * One track of the media library: the fields that Utility's filters, sorts and M3U writer read.
 */
namespace Winamp
{
	/// <summary>
	/// Track record from the media library
	/// </summary>
	public class TrackRecord
	{
		public string FileName;
		public string Title;
		public string Artist;
		public string Album;
		public string Composer;
		public string Genre;
		public int TrackNo;
		public int Length;
	}
}
