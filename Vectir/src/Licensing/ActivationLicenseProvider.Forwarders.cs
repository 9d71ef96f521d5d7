/*
 * Gathers one-line static wrappers on the license provider. Each takes loosely typed object
 * arguments, casts them to the expected framework or model type and makes a single call. This lets
 * the rest of the provider reach settings, state-machine setters, reflection, assembly metadata,
 * encodings, hashing, signature checks, URIs, paths and streams in one uniform shape. Every
 * wrapper is marked no-inlining, so the JIT keeps each one as a separate call instead of folding
 * it into its caller. The wrappers hold no state; any state lives in the object passed first, and
 * order matters only where the wrapped call needs it, such as entering a monitor before exiting
 * it.
 */
using LicenseModel;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
namespace Licensing
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Passes the flag unchanged to SetSettingsEnabled with the same target. Like the settings
		/// forwarders after it, it adds no checks, so handling a null or wrongly typed target is
		/// left to the called method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardFlag(object e, bool ap)
		{
			SetSettingsEnabled(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardIndex(object e, int ap)
		{
			SetSettingsLimit(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardAmount(object e, int ap)
		{
			SetSettingsOffset(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardToggle(object e, bool ap)
		{
			SetSettingsActive(e, ap);
		}

		/// <summary>
		/// Casts the target directly to ILicenseStateMachine instead of forwarding. A target of
		/// another type throws InvalidCastException here, and a null target throws
		/// NullReferenceException when the member is called.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ApplyCount(object e, int ap)
		{
			((LicenseModel.ILicenseStateMachine)e).eXjPO7nGC(ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardInterval(object e, int ap)
		{
			SetSettingsInterval(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ApplyEnabled(object e, bool ap)
		{
			((LicenseModel.ILicenseStateMachine)e).ewe684PvP1(ap);
		}

		/// <summary>
		/// Pairing between these forwarders and their Invoke helpers follows the code, not the
		/// names: ForwardOffset reaches InvokeSetInt, ForwardDelay reaches InvokeSetLimit, and
		/// ForwardWidth reaches InvokeSetTimeout.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardOffset(object e, int ap)
		{
			InvokeSetInt(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardSwitch(object e, bool ap)
		{
			InvokeSetBool(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardDelay(object e, int ap)
		{
			InvokeSetLimit(e, ap);
		}

		/// <summary>
		/// Returns whatever InvokeGetValue yields, typed as object, so the caller must cast it to
		/// the type it expects.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardResult(object e)
		{
			return InvokeGetValue(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardReset(object e)
		{
			ClearSortedList(e);
		}

		/// <summary>
		/// Hands both values to AddToSortedList in the order the caller supplied them; swapping ap
		/// and aq here would swap them in the list.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardTriple(object e, object ap, object aq)
		{
			AddToSortedList(e, ap, aq);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardMode(object e, bool ap)
		{
			InvokeSetFlag(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardPair(object e, object ap)
		{
			InvokeSetText(e, ap);
		}

		/// <summary>
		/// The cast to string fails with InvalidCastException for any other type, while a null ap
		/// passes through as a null string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ApplyText(object e, object ap)
		{
			((LicenseModel.ILicenseStateMachine)e).eXf6m6r9rm((string)ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardOption(object e, bool ap)
		{
			InvokeSetEnabled(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardVisibility(object e, bool ap)
		{
			InvokeSetVisible(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardActive(object e, bool ap)
		{
			InvokeSetActive(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardActivation(object e, bool ap)
		{
			InvokeSetChecked(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardRefresh(object e, bool ap)
		{
			InvokeSetStrict(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardCapture(object e, bool ap)
		{
			InvokeSetSilent(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ApplyLocked(object e, bool ap)
		{
			((LicenseModel.ILicenseStateMachine)e).egq6AnALS5(ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardWidth(object e, int ap)
		{
			InvokeSetTimeout(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardBuffer(object e, bool ap)
		{
			InvokeSetHidden(e, ap);
		}

		/// <summary>
		/// Dispose, Close, Start and Stop map in turn to InvokeStepOne through InvokeStepFour.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardDispose(object e)
		{
			InvokeStepOne(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardClose(object e)
		{
			InvokeStepTwo(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardStart(object e)
		{
			InvokeStepThree(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardStop(object e)
		{
			InvokeStepFour(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGet(object e)
		{
			return GetProcessName(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardLoad(object e)
		{
			return GetProcessesByName(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ForwardCode(int e)
		{
			return AbsoluteValue(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int CompareDates2(DateTime e, DateTime ap)
		{
			return CompareDates(e, ap);
		}

		/// <summary>
		/// Returns IsOnOrAfter(e, ap) with the arguments in the same order, so callers should read
		/// the result by that call rather than by this method's name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsEarlier(DateTime e, DateTime ap)
		{
			return IsOnOrAfter(e, ap);
		}

		/// <summary>
		/// Returns a fixed result; because of no-inlining, the caller still performs a real call
		/// rather than seeing a constant.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool ReturnFalse()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardCipherMode(object e, CipherMode ap)
		{
			SetCipherMode(e, ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardTransform(object e, object ap, object aq)
		{
			return CreateEncryptorTransform(e, ap, aq);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardUnicodeEncoding()
		{
			return GetUnicodeEncoding();
		}

		/// <summary>
		/// Goes through GetEncodedBytes below; with Encoding.Unicode, the text "AB" becomes four
		/// bytes: 41 00 42 00.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardEncodeBytes(object e, object ap)
		{
			return GetEncodedBytes(e, ap);
		}

		/// <summary>
		/// Reaches WriteStreamBytes below, which writes ar bytes from the array ap starting at
		/// offset aq.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardStreamWrite(object e, object ap, int aq, int ar)
		{
			WriteStreamBytes(e, ap, aq, ar);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardFinalize(object e)
		{
			FlushCryptoStream(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetValue(object e)
		{
			return GetMemoryStreamBytes(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardRelease(object e)
		{
			CloseStream(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetState(object e)
		{
			return EncodeBase64(e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool YieldTrue()
		{
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool YieldFalse()
		{
			return false;
		}

		/// <summary>
		/// Monitor locks are re-entrant and counted, so every EnterLock needs a matching ExitLock
		/// on the same object from the same thread; a null object throws ArgumentNullException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void EnterLock(object e)
		{
			Monitor.Enter(e);
		}

		/// <summary>
		/// Throws SynchronizationLockException if the calling thread does not hold the lock on e.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ExitLock(object e)
		{
			Monitor.Exit(e);
		}

		/// <summary>
		/// The returned handle becomes a usable Type only after it passes through
		/// GetTypeFromHandle2 below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			return MetadataAccess.TokenResolver.e53w34m968awCm9P85taUZe(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type GetTypeFromHandle2(RuntimeTypeHandle e)
		{
			return Type.GetTypeFromHandle(e);
		}

		/// <summary>
		/// Gives the context that LicenseManager is currently using, which differs between run time
		/// and design time.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCurrentLicenseContext()
		{
			return LicenseManager.CurrentContext;
		}

		/// <summary>
		/// Casts to LicenseContext before calling, so only a context object, such as the one from
		/// GetCurrentLicenseContext, may be passed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardLicenseContext(object e)
		{
			return efSOM4S1X((LicenseContext)e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyName(object e)
		{
			return ((Assembly)e).GetName();
		}

		/// <summary>
		/// Yields the simple name only, without version, culture or key; for example
		/// "System.Windows.Forms".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyNameText2(object e)
		{
			return ((AssemblyName)e).Name;
		}

		/// <summary>
		/// string.Concat treats a null piece as empty, so ("a", null, "c") yields "ac" instead of
		/// throwing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatThree(object e, object ap, object aq)
		{
			return string.Concat((string)e, (string)ap, (string)aq);
		}

		/// <summary>
		/// The format may use {0} and {1} only; {2} throws FormatException, and a null format
		/// throws ArgumentNullException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatText(object e, object ap, object aq)
		{
			return string.Format((string)e, ap, aq);
		}

		/// <summary>
		/// The returned temp path ends with a directory separator, so a file name can be appended
		/// directly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTempDirectory()
		{
			return Path.GetTempPath();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetTextLength(object e)
		{
			return ((string)e).Length;
		}

		/// <summary>
		/// On .NET Framework this is the system ANSI code page, so the same text can encode to
		/// different bytes on machines with different settings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDefaultEncoding()
		{
			return Encoding.Default;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEncodedBytes(object e, object ap)
		{
			return ((Encoding)e).GetBytes((string)ap);
		}

		/// <summary>
		/// The digest length depends only on the algorithm, for example 20 bytes for SHA1, whatever
		/// the input length.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ComputeHashBytes(object e, object ap)
		{
			return ((HashAlgorithm)e).ComputeHash((byte[])ap);
		}

		/// <summary>
		/// Produces uppercase hex pairs joined by hyphens; {0x0A, 0xFF} becomes "0A-FF", and a
		/// 20-byte digest becomes 59 characters.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object BytesToHexString(object e)
		{
			return BitConverter.ToString((byte[])e);
		}

		/// <summary>
		/// Replacing "-" with "" in output from BytesToHexString gives plain hex, for example
		/// "0AFF". A null or empty search string throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ReplaceText(object e, object ap, object aq)
		{
			return ((string)e).Replace((string)ap, (string)aq);
		}

		/// <summary>
		/// The base LicenseContext answers null for every service type, so callers must allow a
		/// null result.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLicenseService(object e, Type ap)
		{
			return ((LicenseContext)e).GetService(ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyPath(object e, object ap)
		{
			return ((ITypeResolutionService)e).GetPathOfAssembly((AssemblyName)ap);
		}

		/// <summary>
		/// Returns null for a root path: "C:\\" gives null, while "C:\\app\\x.dll" gives "C:\\app".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDirectoryName(object e)
		{
			return Path.GetDirectoryName((string)e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCodeBase(object e)
		{
			return ((Assembly)e).CodeBase;
		}

		/// <summary>
		/// This overload compares using the current culture, so the result can vary with the thread
		/// culture.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TextStartsWith(object e, object ap)
		{
			return ((string)e).StartsWith((string)ap);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetModuleFullName(object e)
		{
			return ((Module)e).FullyQualifiedName;
		}

		/// <summary>
		/// Returns an object array that is empty when no attribute matches, so callers must check
		/// the length before casting an element for the getters below.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyAttributes(object e, Type ap, bool aq)
		{
			return ((Assembly)e).GetCustomAttributes(ap, aq);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCompany(object e)
		{
			return ((AssemblyCompanyAttribute)e).Company;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCopyright(object e)
		{
			return ((AssemblyCopyrightAttribute)e).Copyright;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDescription(object e)
		{
			return ((AssemblyDescriptionAttribute)e).Description;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetProduct(object e)
		{
			return ((AssemblyProductAttribute)e).Product;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTrademark(object e)
		{
			return ((AssemblyTrademarkAttribute)e).Trademark;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetVersion(object e)
		{
			return ((AssemblyName)e).Version;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCurrentAppDomain()
		{
			return AppDomain.CurrentDomain;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLoadedAssemblies(object e)
		{
			return ((AppDomain)e).GetAssemblies();
		}

		/// <summary>
		/// Compares strings ordinally by value, not by reference; two nulls are equal.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TextEquals(object e, object ap)
		{
			return (string)e == (string)ap;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTitle(object e)
		{
			return ((AssemblyTitleAttribute)e).Title;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static PlatformID GetPlatform(object e)
		{
			return ((OperatingSystem)e).Platform;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetOsVersion(object e)
		{
			return ((OperatingSystem)e).Version;
		}

		/// <summary>
		/// Reads parts of the OS version; for example, Windows 7 reports Major 6 and Minor 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetMajor(object e)
		{
			return ((Version)e).Major;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetMinor(object e)
		{
			return ((Version)e).Minor;
		}

		/// <summary>
		/// Throws ReflectionTypeLoadException if any type in the assembly cannot be loaded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAssemblyTypes(object e)
		{
			return ((Assembly)e).GetTypes();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMemberAttributes(object e, bool ap)
		{
			return ((MemberInfo)e).GetCustomAttributes(ap);
		}

		/// <summary>
		/// Blocks until the user closes the box; the single-argument overload offers only an OK
		/// button.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DialogResult ShowMessage2(object e)
		{
			return MessageBox.Show((string)e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ForwardMessage(object e)
		{
			ActivationLicenseProvider.eNr8U6fyG((string)e);
		}

		/// <summary>
		/// Returns null when no managed entry point exists, as in a process started from unmanaged
		/// code.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEntryAssembly()
		{
			return Assembly.GetEntryAssembly();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetBuilderCapacity(object e)
		{
			return ((StringBuilder)e).Capacity;
		}

		/// <summary>
		/// Resolves a relative path against the process's current directory, so the result depends
		/// on that directory at the time of the call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFullPath(object e)
		{
			return Path.GetFullPath((string)e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEscapedCodeBase(object e)
		{
			return ((Assembly)e).EscapedCodeBase;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUriScheme(object e)
		{
			return ((Uri)e).Scheme;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardUri(object e)
		{
			return e8hVfh9xR((string)e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUriLocalPath(object e)
		{
			return ((Uri)e).LocalPath;
		}

		/// <summary>
		/// Includes the leading "#" and is empty when there is none; a '#' inside a folder name
		/// lands here instead of in LocalPath.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUriFragment(object e)
		{
			return ((Uri)e).Fragment;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConcatTwo(object e, object ap)
		{
			return string.Concat((string)e, (string)ap);
		}

		/// <summary>
		/// UTF-16 little-endian, two bytes for each character in the basic plane.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetUnicodeEncoding()
		{
			return Encoding.Unicode;
		}

		/// <summary>
		/// Each of these eight parameterless forwarders returns the matching member's result as an
		/// object, with no caching.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetOne()
		{
			return eSBqiMdgP();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetTwo()
		{
			return eV36tAJAc();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetThree()
		{
			return e0oD6wOjT();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetFour()
		{
			return e2yZX3ShM();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetFive()
		{
			return eXcebf6AF();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetSix()
		{
			return eV12gsJhR();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetSeven()
		{
			return eh9cLSdaj();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardGetEight()
		{
			return eoLxYSnJx();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardLookup(object e)
		{
			return ActivationLicenseProvider.DecryptString((string)e);
		}

		/// <summary>
		/// ap must lie between 0 and the string length, or ArgumentOutOfRangeException is thrown;
		/// "abc".Insert(1, "X") gives "aXbc".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object InsertText(object e, int ap, object aq)
		{
			return ((string)e).Insert(ap, (string)aq);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static uint ForwardChecksum(object e, object ap, object aq)
		{
			return eeXE1e568((string)e, (string)ap, (string)aq);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ForwardCombine(object e, object ap)
		{
			return eRGisuUZi((string)e, (string)ap);
		}

		/// <summary>
		/// Replaces the key held by e with the one described in the XML text; the key object is
		/// changed in place.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void LoadFromXml(object e, object ap)
		{
			((AsymmetricAlgorithm)e).FromXmlString((string)ap);
		}

		/// <summary>
		/// Returns null for an unrecognized algorithm name instead of throwing, so a mistyped name
		/// reaches CheckHashedData as null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateHashAlgorithm(object e)
		{
			return HashAlgorithm.Create((string)e);
		}

		/// <summary>
		/// Passes the two byte arrays and the hash algorithm to VerifyDigest in the order received;
		/// callers must keep that order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool CheckHashedData(object e, object ap, object aq, object ar)
		{
			return ((ActivationLicenseProvider.CustomRsa)e).VerifyDigest((byte[])ap, (HashAlgorithm)aq, (byte[])ar);
		}

		/// <summary>
		/// Throws NotSupportedException on streams that cannot seek.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long GetStreamLength(object e)
		{
			return ((Stream)e).Length;
		}

		/// <summary>
		/// May read fewer than ar bytes and returns 0 only at end of stream, so filling a buffer
		/// needs a loop.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ReadStreamBytes(object e, object ap, int aq, int ar)
		{
			return ((Stream)e).Read((byte[])ap, aq, ar);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeObject2(object e)
		{
			((IDisposable)e).Dispose();
		}

		/// <summary>
		/// Writes exactly ar bytes starting at aq; the offset plus the count must fit inside the
		/// array.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteStreamBytes(object e, object ap, int aq, int ar)
		{
			((Stream)e).Write((byte[])ap, aq, ar);
		}

		/// <summary>
		/// Encoding with ASCII turns each character above 0x7F into "?", so non-ASCII text cannot
		/// round-trip.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAsciiEncoding()
		{
			return Encoding.ASCII;
		}
	}
}
