using System;

namespace VectirInterface
{
    /// <summary>
    /// Remote profile metadata.  This class holds information such as editor auto generated ID, version, description and author info. 
    /// </summary>
    [Serializable]
    public class RemoteMetadata
    {
        #region Constructors
        /// <summary>
        /// default constructor
        /// </summary>
        public RemoteMetadata()
        {
            Version = new Version("1.0.0");
            Description = String.Empty;
            Author = String.Empty;
        }

        /// <summary>
        /// Constructor taking remote profile metadata object (copy constructor)
        /// </summary>
        /// <param name="obj">Another remote profile metadata object</param>
        public RemoteMetadata(RemoteMetadata obj)
        {
            Version = obj.Version.Clone() as Version;
            Description = obj.Description;
            Author = obj.Author;
            RemoteProfileName = obj.RemoteProfileName;
        }

        #endregion

        /// <summary>
        /// Editor given name of remote profile
        /// </summary>
        public string RemoteProfileName { get; set; }

        /// <summary>
        /// Version
        /// </summary>
        public Version Version { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Author
        /// </summary>
        public string Author { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        [NonSerialized]
        private string profileID;
        public string ProfileID
        {
            get
            {
                return profileID;
            }

            set
            {
                profileID = value;
            }
        }

    }
}
