using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Vectir.ConfigTreeView.Config;
using VectirInterface;
using VectirInterface.RemoteProfiles;

namespace Vectir.ConfigTreeView
{
    /// <summary>
    /// The forms of the remote profile providers that the plugin interface binds beside GetProfileNames and
    /// GetRemoteProfile: the details of the profiles offered, and a profile for a device that has a
    /// portrait and a landscape screen.
    /// </summary>
    public partial class ConfigManager : INotifyPropertyChanged
    {
        /// <summary>
        /// The details of the profiles offered (those GetProfileNames gives).
        /// </summary>
        public List<ProfileDetails> GetProfileDetails(RemoteDevice remoteDevice)
        {
            List<ProfileDetails> details = new List<ProfileDetails>();
            foreach (string name in GetProfileNames())
            {
                ConfigNode node = GetRemoteProfileNodeByName(configSearch, name);
                ProfileDetails profileDetails = new ProfileDetails();
                profileDetails.ProfileName = name;
                if (node.RmteProfile != null)
                {
                    profileDetails.ProfileID = node.RmteProfile.ID;
                    profileDetails.DateTimeLastChange = node.RmteProfile.DateTimeLastChange;
                    profileDetails.RemoteProfileType = node.RmteProfile.ProfileType;
                    if (node.RmteProfile.RemoteMetadata != null)
                    {
                        profileDetails.Author = node.RmteProfile.RemoteMetadata.Author;
                        profileDetails.Version = node.RmteProfile.RemoteMetadata.Version.ToString();
                        profileDetails.Description = node.RmteProfile.RemoteMetadata.Description;
                    }
                }
                profileDetails.Landscape = node.RemoteDesign != null && node.RemoteDesign.LandscapeProfile;
                details.Add(profileDetails);
            }
            return details;
        }

        /// <summary>
        /// The profile rendered for the screen its design is laid out for: landscape where the design is
        /// a landscape profile, else portrait.
        /// </summary>
        public RemoteProfile GetRemoteProfile(string name, Size screenSizePortrait, Size screenSizeLandscape, Version clientVersion)
        {
            ConfigNode node = name == null ? null : (ConfigNode)GetRemoteProfileNodeByName(configSearch, name);
            bool landscape = node != null && node.RemoteDesign != null && node.RemoteDesign.LandscapeProfile;
            RemoteProfile profile = GetRemoteProfile(name, landscape ? screenSizeLandscape : screenSizePortrait, clientVersion);
            if (profile != null)
            {
                profile.Landscape = landscape;
            }
            return profile;
        }
    }
}
