/*
 * The volume backend over the system's default audio output endpoint (Windows Core Audio, through
 * NAudio). The endpoint has one volume and one mute: the old mixer lines (wave, software synth,
 * CD player, line in) have no control of their own there, so every channel acts on it. Levels are
 * percentages; a muted endpoint reports 0. A data source's ID is its channel's number.
 */
using System;
using System.Collections.Generic;
using NAudio.CoreAudioApi;
using Vectir.ControlLib.Controls;
using VectirInterface;

namespace VolumeControl
{
    public class EndpointVolumeControl : IVolumeControl
    {
        private VolumeEventDelegate volumeEventDelegate;
        private MMDeviceEnumerator deviceEnumerator;
        private MMDevice device;
        private AudioEndpointVolume endpointVolume;

        public bool Initialise(VolumeEventDelegate pVolumeEventDelegate)
        {
            volumeEventDelegate = pVolumeEventDelegate;

            try
            {
                deviceEnumerator = new MMDeviceEnumerator();
                device = deviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
                endpointVolume = device.AudioEndpointVolume;
                endpointVolume.OnVolumeNotification += OnVolumeNotification;
            }
            catch (Exception)
            {
                // no audio output device
                endpointVolume = null;
            }

            return endpointVolume != null;
        }

        public void PreSetVolume(VolumeChannel channel, int volume)
        {
            endpointVolume.MasterVolumeLevelScalar = Math.Max(0, Math.Min(100, volume)) / 100f;
        }

        public void PreSetVolumeCommand(VolumeChannel channel, List<CommandPayload> payload)
        {
            if (payload != null && payload.Count > 0)
                PreSetVolume(channel, payload[0].IntegerData);
        }

        public void AdjustVolumeUp(VolumeChannel channel, int stepSize)
        {
            PreSetVolume(channel, Level + stepSize);
        }

        public void AdjustVolumeDown(VolumeChannel channel, int stepSize)
        {
            PreSetVolume(channel, Level - stepSize);
        }

        /// <summary>
        /// Mutes the endpoint, or unmutes it when it is muted.
        /// </summary>
        public void MuteVolume(VolumeChannel channel)
        {
            endpointVolume.Mute = !endpointVolume.Mute;
        }

        public int GetVolume(VolumeChannel channel)
        {
            return endpointVolume.Mute ? 0 : Level;
        }

        /// <summary>
        /// Asks for the level of a preset command, starting from the existing command's level or else
        /// from the current one. Returns null when the user cancels.
        /// </summary>
        public ExtendedCommand GetPresetVolumeCommand(VolumeChannel channel, ExtendedCommand existingCommand)
        {
            PresetVolumeDialog dialog = new PresetVolumeDialog();
            bool existing = existingCommand != null && existingCommand.Payload != null && existingCommand.Payload.Count > 0;
            dialog.Volume = existing ? existingCommand.Payload[0].IntegerData : GetVolume(channel);

            if (dialog.ShowDialog() != true)
                return null;

            ExtendedCommand command = existingCommand ?? new ExtendedCommand();
            command.Name = "Preset " + channel.ToString().ToLower() + " volume " + dialog.Volume + "%";
            command.Payload = new List<CommandPayload> { new CommandPayload { IntegerData = dialog.Volume } };
            command.CommandUpdated = true;
            return command;
        }

        public void RefreshDataSource(int dataID)
        {
            volumeEventDelegate(new DataSourceEventArgs(dataID, GetVolume((VolumeChannel)dataID)));
        }

        public void Close()
        {
            if (endpointVolume != null)
                endpointVolume.OnVolumeNotification -= OnVolumeNotification;
            if (device != null)
                device.Dispose();
            if (deviceEnumerator != null)
                deviceEnumerator.Dispose();
        }

        private int Level
        {
            get { return (int)Math.Round(endpointVolume.MasterVolumeLevelScalar * 100); }
        }

        /// <summary>
        /// The endpoint changed, by a command or by anyone else: the master level goes to the host.
        /// </summary>
        private void OnVolumeNotification(AudioVolumeNotificationData data)
        {
            volumeEventDelegate(new DataSourceEventArgs((int)VolumeChannel.Master, data.Muted ? 0 : (int)Math.Round(data.MasterVolume * 100)));
        }
    }
}
