/*
 * Stand-in for az.ChainedExceptionBase, the base class of NestedException in VolumeControl's
 * Types.cs, from a library that is not in the tree: an exception that chains an inner one.
 */
using System;
using System.Runtime.Serialization;

namespace az
{
    [Serializable]
    public class ChainedExceptionBase : Exception
    {
        public ChainedExceptionBase(string message, Exception inner) : base(message, inner)
        {
        }

        protected ChainedExceptionBase(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
