/*
 * Recognises audio files by matching extensions against one fixed suffix list, either for a single
 * name or across a folder tree, and formats a track length given in seconds.
 */
namespace Vectir.ControlLib.Utility 
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	
    public static class Media
    {
        private static readonly string[] AudioFileSuffixes = new[] { "mp3", "m4a", "wav", "ogg", "wma", "aiff", "aac", "au", "snd", "mid", "rmi", "flac", "mpc", "mp2" };

        public static string SecondsToMMSS(int trackTime)
        {
            // Example: 125 seconds gives 2 and 5, shown as "2:05"; minutes never roll into hours,
            // so 3700 gives "61:40".
            int time_min = Convert.ToInt32(trackTime) / 60;
            int time_sec = Convert.ToInt32(trackTime) % 60;
            string time = time_min.ToString() + ":" + time_sec.ToString("00");
            return time;
        }

        /// <summary>
        /// Case is ignored once the dot is trimmed, so "a.MP3" matches; a name with no extension
        /// yields an empty suffix and false.
        /// </summary>
        public static bool IsMediaFile(string fileName) =>
            AudioFileSuffixes.Contains(Path.GetExtension(fileName).Trim('.').ToLower());

        public static IEnumerable<string> EnumerateMediaFiles(string folderPath)
        {
            var di = new DirectoryInfo(folderPath);
            // Every suffix runs its own full recursive scan, and all the scans finish on the first
            // enumeration step before any path is yielded.
            var files =
                AudioFileSuffixes.SelectMany(
                    i => di.GetFiles($"*.{i}", SearchOption.AllDirectories))
                    .Distinct()
                    .ToArray();
            foreach (var file in files)
            {
                yield return file.FullName;
            }
        }
    }
}
