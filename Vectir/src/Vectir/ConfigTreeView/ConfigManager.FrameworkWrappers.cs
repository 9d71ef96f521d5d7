/*
 * Adds to ConfigManager static helpers that each forward one call, either to a config or setup
 * node member, to a config utility, or to a framework API for strings, arrays, random numbers,
 * files, dialogs, binary serialization and regular expressions. They keep no state and catch
 * nothing, so any exception from the wrapped call reaches the caller unchanged. The four private
 * delegate types only declare callback signatures for messages, dialog controls, control loading
 * and profile image rendering.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using Vectir.ConfigTreeView.Config;
using Vectir.ControlLib.Controls;
using Vectir.Plugins;
using Vectir.SetupTreeView;
using Vectir.SetupTreeView.Setup;
using RemoteDesigner.Controls;
using VectirInterface;
using VectirInterface.RemoteProfiles;
using Binary = System.Runtime.Serialization.Formatters.Binary;

namespace Vectir.ConfigTreeView
{
	public partial class ConfigManager : INotifyPropertyChanged
	{
		private delegate  void MessageHandler(string message);
		private delegate void DialogControlsCallback(List<SerializableMobileControl> dailogDesignerControls, List<MobileControl>dialogControls);
		private delegate void ControlLoadHandler(RemoteProfile remoteProfile, List<MobileControl> standardControls, ConfigNode profileNode);
		private delegate  Image ProfileImageRenderer(SerializableMobileControl smc, Size screenSize, List<MobileControl>standardControls, List<MobileControl>dialogControls);

		internal static MessageBoxResult ConfirmWarningYesNo(string message)
		{
			return VectirMessageBoxes.ShowWarningYesNo(message);
		}

		internal static void SetNodeEvent(ConfigNode node, PluginEvent pluginEvent)
		{
			node.Event = pluginEvent;
		}

		internal static void SetNodeEnabled(ConfigNode node, bool enabled)
		{
			node.Enabled = enabled;
		}

		/// <summary>
		/// ObservableCollection.Move raises a single Move change notification rather than a remove
		/// and an add; for example, moving index 0 to 2 in [A, B, C] gives [B, C, A], and an index
		/// outside the collection throws ArgumentOutOfRangeException.
		/// </summary>
		internal static void MoveCollectionItem(ObservableCollection<ConfigNode> nodes, int oldIndex, int newIndex)
		{
			nodes.Move(oldIndex, newIndex);
		}

		internal static SetupNodeType GetSetupNodeType(SetupNode node)
		{
			return node.NodeType;
		}

		internal static object GetSetupDataDescriptor(SetupNode node)
		{
			return node.DataDescriptor;
		}

		internal static bool IsDataCompatible(Type sourceType, Type sinkType)
		{
			return ConfigUtility.CheckDataCompatibility(sourceType, sinkType);
		}

		internal static MessageBoxResult ShowMessage(string message)
		{
			return System.Windows.MessageBox.Show(message);
		}

		internal static Type GetDataSinkType(ConfigNode node)
		{
			return node.DataSinkType;
		}

		internal static bool IsNodeChildOfParent(ConfigNode child, ConfigNode parent)
		{
			return ConfigSearch.IsChildInParent(child, parent);
		}

		internal static string GetSetupItemName(SetupNode node)
		{
			return node.ItemName;
		}

		internal static int GetSetupPluginId(SetupNode node)
		{
			return node.PluginID;
		}

		internal static int GetSetupItemId(SetupNode node)
		{
			return node.ItemID;
		}

		internal static PluginType GetSetupPluginType(SetupNode node)
		{
			return node.TypeOfPlugin;
		}

		internal static CommandType GetSetupCommandType(SetupNode node)
		{
			return node.TypeOfCommand;
		}

		internal static void SetNodeCommand(ConfigNode node, PluginCommand command)
		{
			node.Command = command;
		}

		internal static int GetSetupEnableDelay(SetupNode node)
		{
			return node.EnableDelay;
		}

		internal static void SetNodeParent(ConfigNode node, ConfigNode parent)
		{
			node.ParentNode = parent;
		}

		internal static void SetNodeGroupEnabled(ConfigNode node, bool groupEnabled)
		{
			node.GroupEnabled = groupEnabled;
		}

		internal static void EnableNodeGroupItems(ConfigNode node)
		{
			ConfigUpdate.EnableGroupItems(node);
		}

		internal static string CreateNodeName(ConfigNode node, ConfigNodeType nodeType)
		{
			return ConfigNameGen.GenerateNodeName(node, nodeType);
		}

		/// <summary>
		/// Returns a negative, zero or positive value, using a culture-sensitive comparison; with
		/// ignoreCase true, "abc" against "ABC" gives 0, and a null string sorts before any
		/// non-null string.
		/// </summary>
		internal static int CompareStrings(string first, string second, bool ignoreCase)
		{
			return string.Compare(first, second, ignoreCase);
		}

		internal static ConfigNode FindParentMenuNode(ConfigSearch search, ConfigNode node)
		{
			return search.GetParentMenuNode(node);
		}

		/// <summary>
		/// The result lies from 0 to maxValue minus 1, so maxValue 10 yields 0 through 9; maxValue
		/// 0 returns 0 and a negative value throws ArgumentOutOfRangeException.
		/// </summary>
		internal static int NextRandomInt(Random random, int maxValue)
		{
			return random.Next(maxValue);
		}

		internal static char[] StringToChars(string text)
		{
			return text.ToCharArray();
		}

		/// <summary>
		/// Throws if either range runs past its array's bounds; copying between overlapping ranges
		/// of the same array gives the same result as copying through a temporary buffer.
		/// </summary>
		internal static void CopyArrayElements(Array source, int sourceIndex, Array destination, int destinationIndex, int length)
		{
			Array.Copy(source, sourceIndex, destination, destinationIndex, length);
		}

		internal static void FillRandomBytes(Random random, byte[] buffer)
		{
			// Overwrites every element of the buffer, so its length decides how many random bytes
			// are produced.
			random.NextBytes(buffer);
		}

		/// <summary>
		/// Combined with the ASCII encoding from GetAsciiEncoding, any byte above 0x7F decodes to
		/// '?'.
		/// </summary>
		internal static string DecodeBytes(Encoding encoding, byte[] bytes)
		{
			return encoding.GetString(bytes);
		}

		internal static string SubstringOf(string text, int startIndex, int length)
		{
			// "config" with start 1 and length 3 gives "onf"; a start plus length beyond the
			// text's length throws ArgumentOutOfRangeException.
			return text.Substring(startIndex, length);
		}

		internal static string RemoveSubstring(string text, int startIndex, int count)
		{
			// Returns a new string; "config" with start 1 and count 3 gives "cig".
			return text.Remove(startIndex, count);
		}

		internal static void InitializeArrayFromField(Array array, RuntimeFieldHandle fieldHandle)
		{
			// Copies the raw data block attached to the field the handle identifies into the
			// array, so the array's element type and length must match that data.
			System.Runtime.CompilerServices.RuntimeHelpers.InitializeArray(array, fieldHandle);
		}

		internal static Encoding GetAsciiEncoding()
		{
			return Encoding.ASCII;
		}

		internal static bool DirectoryExists(string path)
		{
			return Directory.Exists(path);
		}

		internal static DirectoryInfo EnsureDirectory(string path)
		{
			// Also creates any missing parent folders, and returns the existing directory without
			// error when it is already there, so no DirectoryExists check is needed first.
			return Directory.CreateDirectory(path);
		}

		internal static void AddSerializationSurrogate(SurrogateSelector selector, Type type, StreamingContext context, ISerializationSurrogate surrogate)
		{
			// Registering the same type and context pair twice on one selector throws
			// ArgumentException.
			selector.AddSurrogate(type, context, surrogate);
		}

		internal static void SetSurrogateSelector(Binary.BinaryFormatter formatter, ISurrogateSelector selector)
		{
			formatter.SurrogateSelector = selector;
		}

		internal static void SerializeToStream(Binary.BinaryFormatter formatter, Stream stream, object graph)
		{
			// Writes at the stream's current position, so before DeserializeFromStream reads back
			// from the same stream, SetStreamPosition must move it back to where writing began,
			// usually 0.
			formatter.Serialize(stream, graph);
		}

		internal static void FlushStream(Stream stream)
		{
			stream.Flush();
		}

		internal static void SetStreamPosition(Stream stream, long position)
		{
			stream.Position = position;
		}

		internal static bool FileExists(string path)
		{
			return File.Exists(path);
		}

		internal static void CopyFile(string sourceFileName, string destFileName, bool overwrite)
		{
			// With overwrite false, an existing destination file throws IOException.
			File.Copy(sourceFileName, destFileName, overwrite);
		}

		internal static string GetSpecialFolderPath(Environment.SpecialFolder folder)
		{
			return Environment.GetFolderPath(folder);
		}

		internal static void SetDialogFilter(FileDialog dialog, string filter)
		{
			// The filter must be pipe-separated description and pattern pairs, such as
			// "Text|*.txt|All|*.*"; a malformed string throws ArgumentException.
			dialog.Filter = filter;
		}

		internal static DialogResult ShowFileDialog(CommonDialog dialog)
		{
			// Blocks until the user closes the dialog; the file name is only meaningful when the
			// result is DialogResult.OK.
			return dialog.ShowDialog();
		}

		internal static string GetDialogFileName(FileDialog dialog)
		{
			return dialog.FileName;
		}

		internal static string GetFileStem(string path)
		{
			// For "folder\\profile.v.xml" this gives "profile.v", and GetFileExtension gives
			// ".xml" including the dot, since only the last dot splits the name.
			return Path.GetFileNameWithoutExtension(path);
		}

		internal static string GetFileExtension(string path)
		{
			return Path.GetExtension(path);
		}

		internal static object DeserializeFromStream(Binary.BinaryFormatter formatter, Stream stream)
		{
			return formatter.Deserialize(stream);
		}

		internal static MessageBoxResult ConfirmWarningOkCancel(string message)
		{
			return VectirMessageBoxes.ShowWarningOkCancel(message);
		}

		internal static void SetDialogTitle(FileDialog dialog, string title)
		{
			dialog.Title = title;
		}

		internal static char[] GetInvalidFileNameCharSet()
		{
			return Path.GetInvalidFileNameChars();
		}

		internal static char[] GetInvalidPathCharSet()
		{
			return Path.GetInvalidPathChars();
		}

		internal static string FormatString(string format, object arg0, object arg1)
		{
			// Placeholders {0} and {1} take the two arguments; "{0} ({1})" with "Profile" and 2
			// gives "Profile (2)".
			return string.Format(format, arg0, arg1);
		}

		internal static string EscapeRegexPattern(string text)
		{
			// Escapes regex metacharacters so the text matches literally; "a.b" becomes "a\.b".
			return Regex.Escape(text);
		}

		internal static string RegexReplace(Regex regex, string input, string replacement)
		{
			// Replaces every match, not just the first, and "$" sequences in the replacement are
			// treated as substitutions.
			return regex.Replace(input, replacement);
		}

		internal static void SetDialogFileName(FileDialog dialog, string fileName)
		{
			dialog.FileName = fileName;
		}

		internal static void DeleteFile(string path)
		{
			// No exception is thrown when the file does not exist, as long as its directory does.
			File.Delete(path);
		}

		internal static void CollectGarbage()
		{
			// Forces a blocking collection of all generations on the calling thread.
			GC.Collect();
		}
	}
}
