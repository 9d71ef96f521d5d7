namespace VolumeControl
{
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using VectirInterface;

    /// <summary>
    /// Exposed interface to allow the volume control plugin to be instantiated external to the Vectir middleware.
    /// </summary>
    public interface IVolumeControl
    {
        /// <summary>
        /// Initialises this instance.
        /// </summary>
        /// <param name="pVolumeEventDelegate">The p audio event delegate.</param>
        /// <returns>Returns true if the interface is connected to the selected audio endpoint.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        bool Initialise(VolumeEventDelegate pVolumeEventDelegate);

        /// <summary>
        /// Pres the set volume.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="volume">The volume.</param>
        void PreSetVolume(VolumeChannel channel, int volume);

        /// <summary>
        /// Pres the set volume command.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="payload">The payload.</param>
        void PreSetVolumeCommand(VolumeChannel channel, List<CommandPayload> payload);

        /// <summary>
        /// Adjusts the volume accordingly.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="stepSize">Size of the step.</param>
        void AdjustVolumeUp(VolumeChannel channel, int stepSize);

        /// <summary>
        /// Adjusts the volume accordingly.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="stepSize">Size of the step.</param>
        void AdjustVolumeDown(VolumeChannel channel, int stepSize);

        /// <summary>
        /// Adjusts the volume to mute.
        /// </summary>
        /// <param name="channel">The channel.</param>
        void MuteVolume(VolumeChannel channel);

        /// <summary>
        /// Gets the volume.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        int GetVolume(VolumeChannel channel);

        /// <summary>
        /// Gets the preset volume command.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="existingCommand">The existing command.</param>
        /// <returns></returns>
        ExtendedCommand GetPresetVolumeCommand(VolumeChannel channel, ExtendedCommand existingCommand);

        /// <summary>
        /// Refreshes the data source.
        /// </summary>
        /// <param name="dataID">The data ID.</param>
        void RefreshDataSource(int dataID);

        /// <summary>
        /// Closes the connection to the audio endpoint.
        /// </summary>
        void Close();
    }
}
