/*
 * Defines an exception carrying a message and an optional cause; the attribute and the protected
 * constructor together let it be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace App.Failures
{
    [Serializable]
    class FailureException : Exception
    {
        /// <summary>
        /// Deserialization rebuilds the message and inner exception through the base constructor.
        /// </summary>
        protected FailureException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public FailureException(string message, Exception innerException) : base(message, innerException) { }
        public FailureException(string message) : base(message) { }
    }
}
