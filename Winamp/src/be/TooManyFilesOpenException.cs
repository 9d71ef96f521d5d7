/*
 * Declares an internal serializable exception that adds no fields of its own and only passes a
 * message and optional inner exception to Exception.
 */
namespace be
{
	using global::System;
	using global::System.Runtime.Serialization;

	[Serializable]
	internal class TooManyFilesOpenException : Exception
	{
		/// <summary>
		/// The serialization runtime calls this to rebuild the exception from stored data.
		/// </summary>
		protected TooManyFilesOpenException(SerializationInfo info, StreamingContext context) : base(info, context)
		{

		}

		public TooManyFilesOpenException(string message, Exception innerException) : base(message, innerException)
		{

		}

		public TooManyFilesOpenException(string message) : base(message)
		{

		}
	}
}
