/*
 * Holds the metadata for one media item as a mutable set of get/set properties, each backed by a
 * private field with no checks or conversions. Nothing is computed here: whatever a caller assigns
 * comes back unchanged. Unset members keep their defaults: null for strings, zero for the two
 * integers, and the zero value of MediaType. PlayerStatusEventArgs carries an instance next to a
 * PlayerStatus.
 */
using System;

namespace Vectir.ControlLib.Interop.MediaPlayer
{
    public class CurrentMedia
    {
        private string date;
        private string artworkUri;
        private string publisher;
        private string genre;
        private string title;
        /// <summary>
        /// Only Length and TrackNumber are numeric; audio details such as Bitrate, Channels and
        /// SampleRate are kept as text, so any parsing or formatting is left to whoever fills or
        /// reads them.
        /// </summary>
        private int length;
        private int trackNumber;
        private string fileName;
        private string artist;
        private string album;
        private string bitrate;
        private string type;
        private string channels;
        private string sampleRate;
        private string codec;
        /// <summary>
        /// Uri and FileName are separate fields, and neither is derived from the other, so setting
        /// one leaves the other as it was.
        /// </summary>
        private string uri;
        private MediaType mediaType;

        public string Date
        {
            get { return date; }
            set { date = value; }
        }
        
        public string ArtworkUri
        {
            get { return artworkUri; }
            set { artworkUri = value; }
        }

        public string Publisher
        {
            get { return publisher; }
            set { publisher = value; }
        }

        public string Genre
        {
            get { return genre; }
            set { genre = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        public int TrackNumber
        {
            get { return trackNumber; }
            set { trackNumber = value; }
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

	    public string Artist
        {
            get { return artist; }
            set { artist = value; }
        }

	    public string Album
        {
            get { return album; }
            set { album = value; }
        }

	    public string Bitrate
        {
            get { return bitrate; }
            set { bitrate = value; }
        }

	    public string Type
        {
            get { return type; }
            set { type = value; }
        }

	    public string Channels
        {
            get { return channels; }
            set { channels = value; }
        }

	    public string SampleRate
        {
            get { return sampleRate; }
            set { sampleRate = value; }
        }

	    public string Codec
	    {
	        get { return codec; }
	        set { codec = value; }
	    }

        public string Uri
        {
            get { return uri; }
            set { uri = value; }
        }

        public MediaType MediaType
        {
            get { return mediaType; }
            set { mediaType = value; }
        }
    }
}
