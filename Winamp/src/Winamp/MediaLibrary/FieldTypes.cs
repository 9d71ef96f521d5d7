/*
 * Integer tags for the kinds of field a media-library record can hold, numbered in sequence from 0
 * through 12 with no gaps.
 */
using System;

namespace Winamp.MediaLibrary
{
	/// <summary>
	/// Summary description for FieldTypes.
	/// </summary>
	public class FieldTypes
	{
		public const int Column = 0;
		public const int Index = 1;
		public const int Redirector = 2;
		public const int String = 3;
		public const int Integer = 4;
		public const int Boolean = 5;
		public const int Binary = 6;
		public const int GUID = 7;
		public const int Unknown = 8;
		public const int Float = 9;
		public const int DateTime = 10;
		public const int Length = 11;
		/// <summary>
		/// A new tag added after this one would naturally take the next value, 13.
		/// </summary>
		public const int FileName = 12;
	}
}
