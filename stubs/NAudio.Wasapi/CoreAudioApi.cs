/*
 * Stand-in for the Windows audio endpoint that NAudio's Core Audio API reaches through COM: there is
 * no such device here. The default output endpoint is one volume held in memory (level 0-1 and mute),
 * shared by every MMDevice as the system's endpoint is, that tells its listeners of each change as the
 * endpoint does. Only the members that the volume plug-in calls.
 */
using System;

namespace NAudio.CoreAudioApi
{
    public enum DataFlow
    {
        Render
    }

    public enum Role
    {
        Multimedia
    }

    public delegate void AudioEndpointVolumeNotificationDelegate(AudioVolumeNotificationData data);

    public class AudioVolumeNotificationData
    {
        public AudioVolumeNotificationData(bool muted, float masterVolume)
        {
            Muted = muted;
            MasterVolume = masterVolume;
        }

        public bool Muted { get; private set; }

        public float MasterVolume { get; private set; }
    }

    public class MMDeviceEnumerator : IDisposable
    {
        public MMDevice GetDefaultAudioEndpoint(DataFlow dataFlow, Role role)
        {
            return new MMDevice();
        }

        public void Dispose()
        {
        }
    }

    public class MMDevice : IDisposable
    {
        private static readonly AudioEndpointVolume endpointVolume = new AudioEndpointVolume();

        public AudioEndpointVolume AudioEndpointVolume
        {
            get { return endpointVolume; }
        }

        public void Dispose()
        {
        }
    }

    public class AudioEndpointVolume
    {
        private float level = 1f;
        private bool mute;

        public event AudioEndpointVolumeNotificationDelegate OnVolumeNotification;

        public float MasterVolumeLevelScalar
        {
            get { return level; }
            set { level = value; Notify(); }
        }

        public bool Mute
        {
            get { return mute; }
            set { mute = value; Notify(); }
        }

        private void Notify()
        {
            AudioEndpointVolumeNotificationDelegate handler = OnVolumeNotification;
            if (handler != null)
                handler(new AudioVolumeNotificationData(mute, level));
        }
    }
}
