// Stand-in for iTunesLib, the COM API of the iTunes application (its interop assembly), which can't be had here.
// It keeps one in-memory player and library per process, as one iTunes runs per machine: every new iTunesApp
// reaches the same one. It holds the members the iTunes plug-in calls; new IITTrack, AddTrack, CreatePlaylist
// and AddArtworkFromFile fill its library (README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace iTunesLib
{
    public enum ITPlayerState { ITPlayerStateStopped, ITPlayerStatePlaying }
    public enum ITSourceKind { ITSourceKindLibrary }
    public enum ITPlaylistKind { ITPlaylistKindLibrary, ITPlaylistKindUser }
    public enum ITPlaylistRepeatMode { ITPlaylistRepeatModeOff, ITPlaylistRepeatModeAll }
    public enum ITPlaylistSearchField { ITPlaylistSearchFieldAll, ITPlaylistSearchFieldArtists, ITPlaylistSearchFieldAlbums, ITPlaylistSearchFieldComposers }

    public delegate void _IiTunesEvents_OnPlayerPlayEventEventHandler(object iTrack);
    public delegate void _IiTunesEvents_OnPlayerStopEventEventHandler(object iTrack);

    public class iTunesApp
    {
        private static readonly object running = new object();
        internal static readonly IITSource library = new IITSource();
        private static readonly IITLibraryPlaylist libraryPlaylist = new IITLibraryPlaylist();
        private static readonly IITBrowserWindow browserWindow = new IITBrowserWindow();
        private static readonly Random random = new Random();
        private static _IiTunesEvents_OnPlayerPlayEventEventHandler playHandlers;
        private static _IiTunesEvents_OnPlayerStopEventEventHandler stopHandlers;
        private static IITTrack current;
        private static bool playing;
        private static int position;
        private static int volume = 50;
        private static bool mute;
        private static bool fullScreenVisuals;

        static iTunesApp()
        {
            library.playlists.items.Add(libraryPlaylist);
        }

        public event _IiTunesEvents_OnPlayerPlayEventEventHandler OnPlayerPlayEvent
        {
            add { lock (running) playHandlers += value; }
            remove { lock (running) playHandlers -= value; }
        }

        public event _IiTunesEvents_OnPlayerStopEventEventHandler OnPlayerStopEvent
        {
            add { lock (running) stopHandlers += value; }
            remove { lock (running) stopHandlers -= value; }
        }

        public IITLibraryPlaylist LibraryPlaylist { get { return libraryPlaylist; } }
        public IITSource LibrarySource { get { return library; } }
        public IITSourceCollection Sources { get { return new IITSourceCollection(library); } }
        public IITBrowserWindow BrowserWindow { get { return browserWindow; } }
        public IITTrack CurrentTrack { get { return current; } }
        public IITPlaylist CurrentPlaylist { get { return current == null ? null : current.Playlist; } }
        public ITPlayerState PlayerState { get { return playing ? ITPlayerState.ITPlayerStatePlaying : ITPlayerState.ITPlayerStateStopped; } }
        public int PlayerPosition { get { return position; } set { position = value; } }
        public int SoundVolume { get { return volume; } set { volume = value; } }
        public bool Mute { get { return mute; } set { mute = value; } }
        public bool FullScreenVisuals { get { return fullScreenVisuals; } set { fullScreenVisuals = value; } }

        public IITPlaylist CreatePlaylist(string playlistName)
        {
            IITUserPlaylist playlist = new IITUserPlaylist { Name = playlistName };
            lock (library) library.playlists.items.Add(playlist);
            return playlist;
        }

        public void Play()
        {
            if (current == null && libraryPlaylist.tracks.items.Count > 0)
                current = libraryPlaylist.tracks.items[0];
            if (current != null && !playing)
                Start(current, position);
        }

        public void Pause()
        {
            Halt(position);
        }

        public void Stop()
        {
            Halt(0);
        }

        public void PlayPause()
        {
            if (playing)
                Pause();
            else
                Play();
        }

        public void NextTrack()
        {
            Step(1);
        }

        public void PreviousTrack()
        {
            Step(-1);
        }

        public void Quit()
        {
            Stop();
            current = null;
        }

        internal static void Start(IITTrack track, int from)
        {
            current = track;
            position = from;
            playing = true;
            _IiTunesEvents_OnPlayerPlayEventEventHandler handlers = playHandlers;
            if (handlers != null)
                handlers(track);
        }

        private static void Halt(int newPosition)
        {
            bool wasPlaying = playing;
            playing = false;
            position = newPosition;
            _IiTunesEvents_OnPlayerStopEventEventHandler handlers = stopHandlers;
            if (wasPlaying && handlers != null)
                handlers(current);
        }

        // Moves through the current playlist: shuffle picks any track, repeat wraps at its ends, else it stops there.
        private static void Step(int direction)
        {
            if (current == null)
                return;
            IITPlaylist playlist = current.Playlist;
            List<IITTrack> tracks = playlist.tracks.items;
            int index = playlist.Shuffle ? random.Next(tracks.Count) : tracks.IndexOf(current) + direction;
            if (playlist.SongRepeat == ITPlaylistRepeatMode.ITPlaylistRepeatModeAll)
                index = (index + tracks.Count) % tracks.Count;
            if (index < 0 || index >= tracks.Count)
            {
                if (direction > 0)
                    Halt(0);
                return;
            }
            if (playing)
                Start(tracks[index], 0);
            else
            {
                current = tracks[index];
                position = 0;
            }
        }
    }

    public class ITCollection<T> : IEnumerable
    {
        internal readonly List<T> items = new List<T>();

        public int Count { get { return items.Count; } }

        // Items count from 1, as in COM.
        public T this[int index] { get { return items[index - 1]; } }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class IITTrackCollection : ITCollection<IITTrack> { }
    public class IITPlaylistCollection : ITCollection<IITPlaylist> { }
    public class IITArtworkCollection : ITCollection<IITArtwork> { }

    public class IITSourceCollection : ITCollection<IITSource>
    {
        internal IITSourceCollection(IITSource source)
        {
            items.Add(source);
        }
    }

    public class IITSource
    {
        internal readonly IITPlaylistCollection playlists = new IITPlaylistCollection();

        public ITSourceKind Kind { get { return ITSourceKind.ITSourceKindLibrary; } }
        public IITPlaylistCollection Playlists { get { return playlists; } }
    }

    public class IITBrowserWindow
    {
        public bool Minimized { get; set; }
        public bool Maximized { get; set; }
    }

    public class IITPlaylist
    {
        internal readonly IITTrackCollection tracks = new IITTrackCollection();

        public string Name { get; set; }
        public virtual ITPlaylistKind Kind { get { return ITPlaylistKind.ITPlaylistKindUser; } }
        public IITTrackCollection Tracks { get { return tracks; } }
        public bool Shuffle { get; set; }
        public ITPlaylistRepeatMode SongRepeat { get; set; }

        public void PlayFirstTrack()
        {
            if (tracks.Count > 0)
                iTunesApp.Start(tracks[1], 0);
        }

        // Adds a copy of the track that belongs to this playlist, and returns it.
        public IITTrack AddTrack(ref object iTrackToAdd)
        {
            IITTrack track = new IITTrack((IITTrack)iTrackToAdd, this);
            lock (tracks) tracks.items.Add(track);
            return track;
        }
    }

    public class IITUserPlaylist : IITPlaylist
    {
        public void Delete()
        {
            lock (iTunesApp.library) iTunesApp.library.playlists.items.Remove(this);
        }
    }

    public class IITLibraryPlaylist : IITPlaylist
    {
        public IITLibraryPlaylist()
        {
            Name = "Library";
        }

        public override ITPlaylistKind Kind { get { return ITPlaylistKind.ITPlaylistKindLibrary; } }

        // Tracks whose searched field holds the text, case aside; null when none does, as iTunes answers.
        public IITTrackCollection Search(string searchText, ITPlaylistSearchField searchFields)
        {
            IITTrackCollection found = new IITTrackCollection();
            foreach (IITTrack track in tracks.items)
            {
                List<string> fields = new List<string>();
                if (searchFields == ITPlaylistSearchField.ITPlaylistSearchFieldAll)
                    fields.AddRange(new[] { track.Name, track.Genre });
                if (searchFields == ITPlaylistSearchField.ITPlaylistSearchFieldAll || searchFields == ITPlaylistSearchField.ITPlaylistSearchFieldAlbums)
                    fields.Add(track.Album);
                if (searchFields == ITPlaylistSearchField.ITPlaylistSearchFieldAll || searchFields == ITPlaylistSearchField.ITPlaylistSearchFieldArtists)
                    fields.Add(track.Artist);
                if (searchFields == ITPlaylistSearchField.ITPlaylistSearchFieldAll || searchFields == ITPlaylistSearchField.ITPlaylistSearchFieldComposers)
                    fields.Add(track.Composer);
                if (fields.Exists(f => f != null && f.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0))
                    found.items.Add(track);
            }
            return found.Count > 0 ? found : null;
        }
    }

    public class IITTrack
    {
        private IITArtworkCollection artwork = new IITArtworkCollection();

        public IITTrack()
        {
        }

        internal IITTrack(IITTrack copy, IITPlaylist playlist)
        {
            Name = copy.Name;
            Album = copy.Album;
            Artist = copy.Artist;
            Composer = copy.Composer;
            Genre = copy.Genre;
            Duration = copy.Duration;
            BitRate = copy.BitRate;
            artwork = copy.artwork;
            Playlist = playlist;
        }

        public string Name { get; set; }
        public string Album { get; set; }
        public string Artist { get; set; }
        public string Composer { get; set; }
        public string Genre { get; set; }
        // Seconds, and kbps.
        public int Duration { get; set; }
        public int BitRate { get; set; }
        public IITPlaylist Playlist { get; private set; }
        public int Index { get { return Playlist.tracks.items.IndexOf(this) + 1; } }
        public IITArtworkCollection Artwork { get { return artwork; } }

        public void Play()
        {
            iTunesApp.Start(this, 0);
        }

        public IITArtwork AddArtworkFromFile(string filePath)
        {
            IITArtwork art = new IITArtwork(filePath);
            artwork.items.Add(art);
            return art;
        }
    }

    public class IITArtwork
    {
        private readonly string file;

        internal IITArtwork(string filePath)
        {
            file = filePath;
        }

        public void SaveArtworkToFile(string filePath)
        {
            File.Copy(file, filePath, true);
        }
    }
}
