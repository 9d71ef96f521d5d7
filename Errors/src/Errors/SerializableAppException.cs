/*
 * Defines an exception type that can be serialized, with a constructor that rebuilds an instance
 * from serialization data.
 */
using System;

namespace Errors {
    [Serializable]
    class SerializableAppException : Exception {

        /// <summary>
        /// Hands the stored data to the base Exception constructor so the restored instance keeps
        /// its base state.
        /// </summary>
        protected SerializableAppException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :base(info,context) {
        }
        #region Constructors
        /// <summary>
        /// Instantiates one SerializableAppException object.
        /// </summary>
        public SerializableAppException() { }




        #endregion Constructors


    }
}
