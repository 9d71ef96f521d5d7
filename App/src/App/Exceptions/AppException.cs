/*
 * An internal serializable exception, created empty or rebuilt from serialized data by the
 * runtime.
 */
using System;
using System.Runtime.Serialization;

namespace App.Exceptions
{
    [Serializable()]
    class AppException : Exception
    {
        protected AppException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public AppException() { }
    }
}
