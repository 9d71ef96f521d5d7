/*
 * Declares the contracts shared between a UI control library and a media player backend: a handler
 * signature for a time-selection event, a library interface exposing a playlist and artists, a
 * player interface combining commands, state properties and events, and enums for log level, loop
 * mode, media kind and playback state. Interfaces hold no implementation, so all behaviour comes
 * from the implementing class.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Media;
using System.Diagnostics;

namespace Vectir.ControlLib.Controls
{
    /// <summary>
    /// Follows the usual sender-plus-arguments shape, so any method taking an object and a
    /// TimeSelectedChangedRoutedEventArgs can be attached.
    /// </summary>
    public delegate void TimeSelectedChangedEventHandler(object sender, TimeSelectedChangedRoutedEventArgs e);
}

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public interface IMediaLibrary
    {
        List<MediaItem> VlcPlaylist
        {
            get;
        }

        List<Artist> Artists
        {
            get;
        }
    }
}

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    /// <summary>
    /// Most commands return a bool, while status changes, log messages and library changes each
    /// arrive through a separate event.
    /// </summary>
    public interface IMediaPlayer
    {
        bool Initialize();

        event EventHandler<PlayerStatusEventArgs> OnPlayerStatusChanged;

        event EventHandler<PlayerLogEventArgs> OnLogMessage;

        event EventHandler<MediaLibraryEventArgs> OnMediaLibraryChanged;

        void EnablePlayerStatusEvents();

        void DisablePlayerStatusEvents();

        CurrentMedia CurrentMedia
        {
            get;
        }

        PlayerStatus PlayerStatus
        {
            get;
        }

        IMediaLibrary MediaLibrary
        {
            get;
        }

        bool Close();

        bool Play();

        bool Pause();

        bool Stop();

        bool Next();

        bool Previous();

        bool SetVolume(int volume);

        bool VolumeUp();

        bool VolumeDown();

        /// <summary>
        /// SetPosition and SetVolume take plain ints, and the interface fixes no unit or range for
        /// either.
        /// </summary>
        bool SetPosition(int position);

        bool Forward10s();

        bool Back10s();

        bool ToggleShuffle();

        bool ToggleLoop();

        bool ToggleRepeat();

        bool ToggleFullScreen();

        bool PlayPlaylistItem(int id);

        bool DeletePlaylistItem(int id);

        bool AddPlaylistItem(string mrl, bool startPlayback);

        bool ClearPlaylist();

        void CheckForPlaylistChange();

        string GetLastError();

        void ClearLastError();
    }
}

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    /// <summary>
    /// Declaration order sets the underlying values, so Debug is 0 and Error is 3, rising with
    /// severity.
    /// </summary>
    public enum LogCategory
    {
        Debug,
        Information,
        Warning,
        Error
    }
}

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public enum LoopState
    {
        NoLoop,
        LoopAll,
        LoopOne
    }
}

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public enum MediaType
    {
        Unknown,
        Audio,
        Video
    }
}

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public enum PlaybackState
    {
        Stopped,
        Playing,
        Paused
    }
}
