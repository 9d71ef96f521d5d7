/*
 * Holds the details of one Vectir release: its assembly version, release type, two download
 * addresses and release-note lines. The constructor fills every field through the public
 * properties, which store and return values unchanged and do no null or range checks, so an
 * instance stays mutable after it is built.
 */
using System;
using System.Collections.Generic;

namespace Vectir.VersionCheck
{
	/// <summary>
	/// this class defines info about various versions of Vectir
	/// </summary>
	public class VectirVersionInfo
	{
		private Version m_AssemblyVersion;
		private ReleaseType m_Release;
		private string m_DownloadUrl, m_DownloadUrl2;
		private List<string> m_ReleaseNotes;

		public VectirVersionInfo(Version assemblyVersion, ReleaseType relType, List<string> rlsNotes, string url, string url2)
		{
			//init fields
			AssemblyVersion = assemblyVersion;
			Release = relType;
			// The caller's list is kept by reference, so later changes to it also show through
			// ReleaseNotes.
			ReleaseNotes = rlsNotes;
			DownloadUrl = url;
			DownloadUrl2 = url2;
		}

		#region Properties

		public System.Version AssemblyVersion
		{
			get { return m_AssemblyVersion; }
			set { m_AssemblyVersion = value; }
		}

		public ReleaseType Release
		{
			get { return m_Release; }
			set { m_Release = value; }
		}

		public string DownloadUrl
		{
			get { return m_DownloadUrl; }
			set { m_DownloadUrl = value; }
		}

		public string DownloadUrl2
		{
			get { return m_DownloadUrl2; }
			set { m_DownloadUrl2 = value; }
		}

		public List<string> ReleaseNotes
		{
			get { return m_ReleaseNotes; }
			set { m_ReleaseNotes = value; }
		}

		#endregion //Properties
	}
}
