using System;
using System.Windows;
using System.Windows.Controls;

namespace Vectir.VersionCheck 
{
	/// <summary>
	/// Marks a version as alpha, beta, etc.
	/// </summary>
	[Serializable]
	public enum ReleaseType
	{
		Alpha,

		Beta,

		RC,

		GA
	}
}
