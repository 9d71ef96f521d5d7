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
		protected StoreException(SerializationInfo t, StreamingContext @as) : base(t, @as)
		{
		}

		public StoreException(string t, Exception @as) : base(t, @as)
		{
		}

		public StoreException(string t) : base(t)
		{
		}
	}

	[Serializable]
	internal class InternalException : Exception
	{
		protected InternalException(SerializationInfo t, StreamingContext @as) : base(t, @as)
		{
		}

		public InternalException()
		{
		}
	}
}
