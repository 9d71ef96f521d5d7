// Stand-in for WMPLib, the COM API of Windows Media Player (its interop assembly), which can't be had here.
// WindowsMediaPlayerClass is an in-memory player: a current playlist and item, play state, position, volume,
// mute, loop and shuffle, and the player events. The media library and the saved playlists are one per process,
// as the user's library is one per machine: every player reaches the same ones. A URL that names an .m3u or .wpl
// file loads the entries it lists. It holds the members the WMP plug-in calls; mediaCollection.add,
// IWMPMedia.setItemInfo, playlistCollection.newPlaylist and IWMPPlaylist.appendItem fill the library (README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsReady = 10
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(int NewState);
    public delegate void _WMPOCXEvents_CurrentItemChangeEventHandler(object pdispMedia);
    public delegate void _WMPOCXEvents_MediaCollectionChangeEventHandler();
    public delegate void _WMPOCXEvents_PlaylistCollectionPlaylistAddedEventHandler(string bstrPlaylistName);
    public delegate void _WMPOCXEvents_PlaylistCollectionPlaylistRemovedEventHandler(string bstrPlaylistName);

    public interface _WMPOCXEvents_Event
    {
        event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        event _WMPOCXEvents_CurrentItemChangeEventHandler CurrentItemChange;
        event _WMPOCXEvents_MediaCollectionChangeEventHandler MediaCollectionChange;
        event _WMPOCXEvents_PlaylistCollectionPlaylistAddedEventHandler PlaylistCollectionPlaylistAdded;
        event _WMPOCXEvents_PlaylistCollectionPlaylistRemovedEventHandler PlaylistCollectionPlaylistRemoved;
    }

    public interface IWMPEvents
    {
    }

    public interface IWMPControls
    {
        void play();
        void pause();
        void stop();
        void next();
        void previous();
        double currentPosition { get; set; }
        void playItem(IWMPMedia pIWMPMedia);
    }

    public interface IWMPSettings
    {
        bool mute { get; set; }
        int volume { get; set; }
        bool autoStart { get; set; }
        bool getMode(string bstrMode);
        void setMode(string bstrMode, bool varfMode);
    }

    public interface IWMPCore
    {
        string URL { get; set; }
        WMPPlayState playState { get; }
        IWMPControls controls { get; }
        IWMPMedia currentMedia { get; }
        IWMPPlaylist currentPlaylist { get; set; }
        IWMPMediaCollection mediaCollection { get; }
        IWMPPlaylistCollection playlistCollection { get; }
        void close();
    }

    public interface IWMPPlayer : IWMPCore
    {
        string uiMode { get; set; }
    }

    public interface IWMPPlayer4 : IWMPCore
    {
    }

    public class IWMPMedia
    {
        private readonly Dictionary<string, string> info = new Dictionary<string, string>();

        internal IWMPMedia(string url)
        {
            sourceURL = url;
            string file = url.Substring(url.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            info["Title"] = Path.GetFileNameWithoutExtension(file);
            info["MediaType"] = "audio";
            info["WMCollectionID"] = Guid.NewGuid().ToString("B").ToUpperInvariant();
        }

        public string sourceURL { get; private set; }

        /// <summary>Seconds, from the Duration attribute.</summary>
        public double duration
        {
            get
            {
                double seconds;
                return double.TryParse(getItemInfo("Duration"), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) ? seconds : 0;
            }
        }

        /// <summary>An attribute the item lacks reads as an empty string.</summary>
        public string getItemInfo(string bstrItemName)
        {
            string value;
            lock (info) return info.TryGetValue(bstrItemName, out value) ? value : "";
        }

        public void setItemInfo(string bstrItemName, string bstrVal)
        {
            lock (info) info[bstrItemName] = bstrVal;
        }
    }

    public class IWMPPlaylist
    {
        internal readonly List<IWMPMedia> items;

        internal IWMPPlaylist(string name, IEnumerable<IWMPMedia> media)
        {
            this.name = name;
            items = new List<IWMPMedia>(media);
        }

        public string name { get; set; }

        public int count
        {
            get { lock (items) return items.Count; }
        }

        public IWMPMedia this[int lIndex]
        {
            get { lock (items) return items[lIndex]; }
        }

        public void appendItem(IWMPMedia pIWMPMedia)
        {
            lock (items) items.Add(pIWMPMedia);
        }

        internal int IndexOf(IWMPMedia media)
        {
            lock (items) return items.IndexOf(media);
        }
    }

    /// <summary>A read-only list, as the player's collections are.</summary>
    public class WMPList<T>
    {
        private readonly List<T> items;

        internal WMPList(List<T> items)
        {
            this.items = items;
        }

        public int count
        {
            get { return items.Count; }
        }

        public T Item(int lIndex)
        {
            return items[lIndex];
        }
    }

    public class IWMPPlaylistArray : WMPList<IWMPPlaylist>
    {
        internal IWMPPlaylistArray(List<IWMPPlaylist> playlists) : base(playlists) { }
    }

    public class IWMPStringCollection : WMPList<string>
    {
        internal IWMPStringCollection(List<string> strings) : base(strings) { }
    }

    /// <summary>The library's media, one per source URL.</summary>
    public class IWMPMediaCollection
    {
        private readonly List<IWMPMedia> media = new List<IWMPMedia>();
        internal event Action Changed;

        public IWMPMedia add(string bstrURL)
        {
            IWMPMedia item;
            lock (media)
            {
                item = media.FirstOrDefault(m => m.sourceURL == bstrURL);
                if (item != null) { return item; }
                item = new IWMPMedia(bstrURL);
                media.Add(item);
            }

            Action changed = Changed;
            if (changed != null) { changed(); }
            return item;
        }

        public IWMPPlaylist getAll()
        {
            lock (media) return new IWMPPlaylist("All Music", media);
        }

        public IWMPPlaylist getByAlbum(string bstrAlbum)
        {
            return getByAttribute("Album", bstrAlbum);
        }

        public IWMPPlaylist getByAuthor(string bstrAuthor)
        {
            return getByAttribute("Author", bstrAuthor);
        }

        public IWMPPlaylist getByGenre(string bstrGenre)
        {
            return getByAttribute("Genre", bstrGenre);
        }

        public IWMPPlaylist getByAttribute(string bstrAttribute, string bstrValue)
        {
            lock (media) return new IWMPPlaylist(bstrValue, media.Where(m => m.getItemInfo(bstrAttribute) == bstrValue));
        }

        /// <summary>The distinct values of an attribute among the items of a media type, in library order.</summary>
        public IWMPStringCollection getAttributeStringCollection(string bstrAttribute, string bstrMediaType)
        {
            lock (media)
            {
                return new IWMPStringCollection(media.Where(m => string.Equals(m.getItemInfo("MediaType"), bstrMediaType, StringComparison.OrdinalIgnoreCase))
                    .Select(m => m.getItemInfo(bstrAttribute)).Distinct().ToList());
            }
        }

        internal IWMPMedia Find(string url)
        {
            lock (media) return media.FirstOrDefault(m => string.Equals(m.sourceURL, url, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>The library's saved playlists.</summary>
    public class IWMPPlaylistCollection
    {
        private readonly List<IWMPPlaylist> playlists = new List<IWMPPlaylist>();
        internal event Action<string> Added;

        public IWMPPlaylist newPlaylist(string bstrName)
        {
            IWMPPlaylist playlist = new IWMPPlaylist(bstrName, new IWMPMedia[0]);
            lock (playlists) playlists.Add(playlist);

            Action<string> added = Added;
            if (added != null) { added(bstrName); }
            return playlist;
        }

        public IWMPPlaylistArray getAll()
        {
            lock (playlists) return new IWMPPlaylistArray(new List<IWMPPlaylist>(playlists));
        }

        public IWMPPlaylistArray getByName(string bstrName)
        {
            lock (playlists) return new IWMPPlaylistArray(playlists.Where(p => p.name == bstrName).ToList());
        }
    }

    public class WindowsMediaPlayerClass : IWMPPlayer4, IWMPPlayer, IWMPControls, IWMPSettings, _WMPOCXEvents_Event
    {
        private static readonly IWMPMediaCollection library = new IWMPMediaCollection();
        private static readonly IWMPPlaylistCollection playlists = new IWMPPlaylistCollection();
        private static readonly Random random = new Random();

        private readonly object sync = new object();
        private IWMPPlaylist playlist = new IWMPPlaylist("", new IWMPMedia[0]);
        private IWMPMedia media;
        private WMPPlayState state = WMPPlayState.wmppsReady;
        private string url = "";
        private double position;
        private int vol = 50;
        private bool loop;
        private bool shuffle;

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_CurrentItemChangeEventHandler CurrentItemChange;
        public event _WMPOCXEvents_MediaCollectionChangeEventHandler MediaCollectionChange;
        public event _WMPOCXEvents_PlaylistCollectionPlaylistAddedEventHandler PlaylistCollectionPlaylistAdded;
        public event _WMPOCXEvents_PlaylistCollectionPlaylistRemovedEventHandler PlaylistCollectionPlaylistRemoved;

        public WindowsMediaPlayerClass()
        {
            uiMode = "full";
            autoStart = true;
            library.Changed += delegate
            {
                _WMPOCXEvents_MediaCollectionChangeEventHandler changed = MediaCollectionChange;
                if (changed != null) { changed(); }
            };
            playlists.Added += delegate (string name)
            {
                _WMPOCXEvents_PlaylistCollectionPlaylistAddedEventHandler added = PlaylistCollectionPlaylistAdded;
                if (added != null) { added(name); }
            };
        }

        public string uiMode { get; set; }
        public bool mute { get; set; }
        public bool autoStart { get; set; }
        public IWMPControls controls { get { return this; } }
        public IWMPMediaCollection mediaCollection { get { return library; } }
        public IWMPPlaylistCollection playlistCollection { get { return playlists; } }
        public WMPPlayState playState { get { return state; } }
        public IWMPMedia currentMedia { get { return media; } }

        public int volume
        {
            get { return vol; }
            set { vol = Math.Max(0, Math.Min(100, value)); }
        }

        public bool getMode(string bstrMode)
        {
            return bstrMode == "loop" ? loop : bstrMode == "shuffle" && shuffle;
        }

        public void setMode(string bstrMode, bool varfMode)
        {
            if (bstrMode == "loop") { loop = varfMode; }
            if (bstrMode == "shuffle") { shuffle = varfMode; }
        }

        /// <summary>Setting it makes its first item current, and starts playing when autoStart is on.</summary>
        public IWMPPlaylist currentPlaylist
        {
            get { return playlist; }
            set { Open(value, url); }
        }

        /// <summary>A playlist file (.m3u, .wpl) opens the entries it lists, any other URL opens that one item.</summary>
        public string URL
        {
            get { return url; }
            set
            {
                string extension = Path.GetExtension(value).ToLowerInvariant();
                if (extension == ".m3u" || extension == ".wpl")
                {
                    Open(new IWMPPlaylist(Path.GetFileNameWithoutExtension(value), ReadPlaylistFile(value)), value);
                }
                else
                {
                    Open(new IWMPPlaylist("", new[] { library.Find(value) ?? new IWMPMedia(value) }), value);
                }
            }
        }

        public double currentPosition
        {
            get { return position; }
            set
            {
                double length = media == null ? 0 : media.duration;
                position = Math.Max(0, length > 0 ? Math.Min(length, value) : value);
            }
        }

        public void play()
        {
            if (media == null && playlist.count > 0) { Select(0); }
            if (media != null) { SetState(WMPPlayState.wmppsPlaying); }
        }

        public void pause()
        {
            if (state == WMPPlayState.wmppsPlaying) { SetState(WMPPlayState.wmppsPaused); }
        }

        public void stop()
        {
            position = 0;
            if (media != null) { SetState(WMPPlayState.wmppsStopped); }
        }

        /// <summary>Past the last item it starts again only in loop mode; otherwise playback stops.</summary>
        public void next()
        {
            int count = playlist.count;
            if (count == 0) { return; }

            int index = shuffle && count > 1 ? (CurrentIndex + 1 + random.Next(count - 1)) % count : CurrentIndex + 1;
            if (index < count) { Select(index); }
            else if (loop) { Select(0); }
            else { stop(); }
        }

        /// <summary>Before the first item it goes to the last only in loop mode; otherwise it restarts the first.</summary>
        public void previous()
        {
            int count = playlist.count;
            if (count == 0) { return; }

            int index = CurrentIndex - 1;
            Select(index >= 0 ? index : (loop ? count - 1 : 0));
        }

        public void playItem(IWMPMedia pIWMPMedia)
        {
            int index = playlist.IndexOf(pIWMPMedia);
            if (index >= 0)
            {
                Select(index);
                SetState(WMPPlayState.wmppsPlaying);
            }
        }

        public void close()
        {
            playlist = new IWMPPlaylist("", new IWMPMedia[0]);
            media = null;
            url = "";
            position = 0;
            SetState(WMPPlayState.wmppsReady);
        }

        private int CurrentIndex
        {
            get { return media == null ? -1 : playlist.IndexOf(media); }
        }

        private void Open(IWMPPlaylist newPlaylist, string newUrl)
        {
            lock (sync)
            {
                playlist = newPlaylist;
                url = newUrl;
                media = null;
            }

            if (playlist.count > 0) { Select(0); }
            if (autoStart) { play(); }
        }

        /// <summary>Makes an item of the current playlist current, from its start, and tells its index in the playlist.</summary>
        private void Select(int index)
        {
            IWMPMedia item = playlist[index];
            lock (sync)
            {
                media = item;
                position = 0;
            }

            item.setItemInfo("PlaylistIndex", index.ToString(CultureInfo.InvariantCulture));
            _WMPOCXEvents_CurrentItemChangeEventHandler changed = CurrentItemChange;
            if (changed != null) { changed(item); }
        }

        private void SetState(WMPPlayState newState)
        {
            lock (sync)
            {
                if (state == newState) { return; }
                state = newState;
            }

            _WMPOCXEvents_PlayStateChangeEventHandler changed = PlayStateChange;
            if (changed != null) { changed((int)newState); }
        }

        /// <summary>The media an .m3u (lines that are not #-comments) or a .wpl (media src attributes) lists,
        /// relative to the file's folder; library items where the library holds them.</summary>
        private static List<IWMPMedia> ReadPlaylistFile(string file)
        {
            List<IWMPMedia> entries = new List<IWMPMedia>();
            string folder = Path.GetDirectoryName(file);
            bool wpl = file.EndsWith(".wpl", StringComparison.OrdinalIgnoreCase);

            foreach (string line in File.ReadAllLines(file))
            {
                string entry = line.Trim();
                if (wpl)
                {
                    int src = entry.IndexOf("src=\"", StringComparison.Ordinal);
                    entry = src < 0 ? "" : entry.Substring(src + 5, entry.IndexOf('"', src + 5) - src - 5).Replace("&amp;", "&");
                }

                if (entry.Length == 0 || entry.StartsWith("#")) { continue; }
                if (!Path.IsPathRooted(entry) && !entry.Contains(":\\")) { entry = Path.Combine(folder, entry); }
                entries.Add(library.Find(entry) ?? new IWMPMedia(entry));
            }

            return entries;
        }
    }
}
