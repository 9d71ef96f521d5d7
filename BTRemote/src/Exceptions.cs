/*
 * Two exception types derive from Exception and pass every constructor argument unchanged to it,
 * adding no fields of their own.
 */
using System;
using System.Runtime.Serialization;

namespace BTRemote
{
	[Serializable]
	internal class StoreException : Exception
	{
		/// <summary>
		/// The serialization runtime calls this to rebuild the exception, with the base restoring
		/// the message and the inner exception.
		/// </summary>
		protected StoreException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public StoreException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public StoreException(string message) : base(message)
		{
		}
	}

	[Serializable]
	internal class InternalException : Exception
	{
		protected InternalException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public InternalException()
		{
		}
	}
}
