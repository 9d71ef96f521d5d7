/*
 * Defines a serializable exception the application throws for its own errors.
 */
using System;
namespace BTRemote
{
[System.SerializableAttribute()]
internal class BTRemoteException : System.Exception
{

    /// <summary>
    /// Rebuilds the exception from serialized data during deserialization.
    /// </summary>
    protected BTRemoteException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
    {
    }
    public BTRemoteException()
    {
    }
}
}
