/*
 * Hosts an embedded Windows Media Player control inside a zero-sized, hidden form and exposes it
 * as plain methods and cached properties. Nearly every call fetches the control's COM object again
 * from the host (GetOcx, then GetOcxObj) and casts it to the WMP interface it needs. As a result,
 * each method returns a neutral default or false while the host has no control. Player callbacks
 * feed MediaItemChanged, which refreshes the cached track fields on a thread-pool thread under a
 * lock and raises CurrentItemChanged; the other callbacks only re-raise events. Transport and
 * window commands go through RunCommand's numeric switch, library and playlist work goes through
 * mediaCollection and playlistCollection queries, and settings and log output go through the two
 * delegates given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using VectirInterface;
using WMPLib;
using System.Linq;
using System.Diagnostics;

namespace WMPPlugin.Control
{
    public partial class WMPGhost : Form
    {
        /// <summary>
        /// Sink for diagnostic messages. It is called without a null check, so the constructor's
        /// logDlgt has to be non-null whenever a logged failure occurs.
        /// </summary>
        private WMPGhostLogDelegate wmpLogDelegate;
        /// <summary>
        /// Looks up a setting by key and returns its text. In this class only GetMaxPlaylistItems
        /// uses it, reading LimitMenuItems and MaxPlaylistItems.
        /// </summary>
        private GetSettingDelegate getSettingDelegate;

        /// <summary>
        /// Cached snapshot of the current item. TrackName, AlbumName, ArtistName, BitRate,
        /// PlaylistName, PlayOrderInPlaylist and MediaDuration are written by MediaItemChangedAsync
        /// on a thread-pool thread, not the UI thread, so readers should expect values set from
        /// another thread.
        /// </summary>
        public string TrackName { get; set; }
        public string ArtistName { get; set; }
        public string AlbumName { get; set; }
        public string BitRate { get; set; }
        public string PlaylistName { get; set; }
        public string PlayOrderInPlaylist { get; set; }
        /// <summary>
        /// Mirrors playerRef.playState as of the last play-state callback; GetPlayState reads the
        /// live value instead.
        /// </summary>
        public WMPPlayState PlayState { get; set; }
        public int Volume { get; set; }
        public int PlaylistCount { get; set; }
        public double MediaDuration { get; set; }
        public double PlaybackTime { get; set; }

		// Some additional fields get updated when MediaItemChanged is fired (which uses this field for comparison checking).
        private string lastTrackName = "";
        /// <summary>
        /// Guards MediaItemChangedAsync so two pool-thread refreshes never write the cached fields
        /// at the same time. A refresh that can't take it within 20 ms is dropped, not queued.
        /// </summary>
        private object mediaItemLock = new object();

        private IContainer components = null;

        /// <summary>
        /// Signature the host supplies for logging. The category separates informational notes (a
        /// failed media refresh) from errors (RunCommand, LoadPlaylist).
        /// </summary>
        public delegate void WMPGhostLogDelegate(string mssg, PluginLogCategory category);

        #region Events -------------------------------------------------------------------------

        /// <summary>
        /// None of these events are marshalled to the UI thread. CurrentItemChanged is raised from
        /// the thread-pool thread that runs MediaItemChangedAsync, and the others from whatever
        /// thread delivers the player callback.
        /// </summary>
        public event CurrentItemChangedEventHandler CurrentItemChanged;
        public event PlayStateChangedEventHandler PlayStateChanged;
        public event PlaylistCollectionChangedEventHandler PlaylistCollectionChanged;
        public event PlaylistItemsChangedEventHandler PlaylistItemsChanged;
        public event MediaCollectionChangedEventHandler MediaCollectionChanged;
        public delegate void CurrentItemChangedEventHandler(object sender, EventArgs e);
        public delegate void PlayStateChangedEventHandler(object sender, EventArgs e);
        public delegate void PlaylistCollectionChangedEventHandler(object sender, EventArgs e);
        public delegate void PlaylistItemsChangedEventHandler(object sender, EventArgs e);
        public delegate void MediaCollectionChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Parameterless delegate that exists so MediaItemChangedAsync can be started with
        /// BeginInvoke.
        /// </summary>
        private delegate void MethodInvokerDelegate();
        private MethodInvokerDelegate mediaItemChangedDelegate;

        /// <summary>
        /// Every cached field is reset to an empty or zero value before the hosted player exists,
        /// so readers see these defaults until the first refresh. The host control receives the
        /// attach delegate, and adding it to Controls makes this form its parent.
        /// </summary>
        public WMPGhost(WMPGhostLogDelegate logDlgt, GetSettingDelegate getSettingDlgt)
        {
            InitializeComponent();

            this.TrackName = "";
            this.ArtistName = "";
            this.AlbumName = "";
            this.BitRate = "";
            this.PlaylistName = "";
            this.PlayOrderInPlaylist = "";
            this.PlayState = WMPPlayState.wmppsReady;
            this.Volume = 0;
            this.PlaylistCount = 0;
            this.MediaDuration = 0;
            this.PlaybackTime = 0;
            // Bound once here. MediaItemChanged calls BeginInvoke on it, which on .NET Framework
            // queues MediaItemChangedAsync to the thread pool and returns at once.
            this.mediaItemChangedDelegate = new MethodInvokerDelegate(this.MediaItemChangedAsync);
            this.wmpLogDelegate = logDlgt;
            this.getSettingDelegate = getSettingDlgt;

            AttachInterfacesDelegate attachDlgt = new AttachInterfacesDelegate(OnAttachInterfaces);
            // rm has to exist before any helper below runs; all of them treat a null rm as having
            // no player and return their fallback value.
            rm = new RemotedWindowsMediaPlayer(attachDlgt);
            // Zero size keeps the embedded control invisible inside the already hidden form.
            rm.Size = new Size(0, 0);
            this.Controls.Add(rm);
        }

        /// <summary>
        /// The removed playlist's name is dropped; subscribers only learn that the collection
        /// changed and must query it again, for example through GetPlaylists.
        /// </summary>
        private void player_PlaylistCollectionPlaylistRemoved(string bstrPlaylistName)
        {
            PlaylistCollectionChanged(this, new EventArgs());
        }

        /// <summary>
        /// Same notification as a removal; the added playlist's name is not passed on either.
        /// </summary>
        private void player_PlaylistCollectionPlaylistAdded(string bstrPlaylistName)
        {
            PlaylistCollectionChanged(this, new EventArgs());
        }

        /// <summary>
        /// Forwards library changes without detail, so a subscriber re-runs queries such as
        /// GetAttributeStrings or GetMediaCollectionLength to see what changed.
        /// </summary>
        private void player_MediaCollectionChange()
        {
            MediaCollectionChanged(this, new EventArgs());
        }

        /// <summary>
        /// The media object passed in is ignored; the refresh reads currentMedia from the control
        /// again instead.
        /// </summary>
        private void player_CurrentItemChange(object pdispMedia)
        {
            MediaItemChanged();
        }

        /// <summary>
        /// Requests the same refresh as a current-item change. Because MediaItemChangedAsync
        /// compares titles, calling this while the same title is loaded updates TrackName only: the
        /// other fields are left as they were and no event is raised.
        /// </summary>
        public void RefreshMediaInfo()
        {
            MediaItemChanged();
        }

        /// <summary>
        /// Returns at once without waiting. The caller can't tell whether the refresh ran or was
        /// skipped because mediaItemLock was busy.
        /// </summary>
        private void MediaItemChanged()
        {
            mediaItemChangedDelegate.BeginInvoke(null, null);
        }

        /// <summary>
        /// Runs on a pool thread. TryEnter waits at most 20 ms, and if another refresh still holds
        /// mediaItemLock this call does nothing at all.
        /// </summary>
        private void MediaItemChangedAsync()
        {
            if (Monitor.TryEnter(mediaItemLock, 20))
            {
                try
                {
                    IWMPMedia media = GetMediaInfo();
                    if (media != null)
                    {
                        // TrackName is written before the comparison, so it follows the player
                        // even when nothing else is refreshed. Only a title that differs from
                        // lastTrackName refreshes the remaining fields and raises
                        // CurrentItemChanged, so two consecutive items with the same title are
                        // treated as one.
                        TrackName = media.getItemInfo("Title");

                        if (this.TrackName != this.lastTrackName)
                        {
                            this.lastTrackName = this.TrackName;

                            AlbumName = media.getItemInfo("Album");
                            ArtistName = media.getItemInfo("Author");

                            // playerRef starts out null, and a null here throws into the catch
                            // below. By then lastTrackName has already been updated, so a later
                            // refresh of the same title does not try again.
                            PlaylistName = playerRef.currentPlaylist.name;
                            string theBitRate = media.getItemInfo("BitRate");

                            try
                            {
                                // The item reports bits per second, and integer division
                                // truncates: "128500" becomes 128 and "128 kbps". A conversion
                                // failure, such as an empty value, only clears BitRate and lets
                                // the refresh continue.
                                int tempBitRate = Convert.ToInt32(theBitRate) / 1000;
                                this.BitRate = tempBitRate.ToString() + " kbps";
                            }
                            catch (Exception) { this.BitRate = ""; }

                            // PlaylistIndex is zero-based, so index "4" in a 12-item playlist
                            // named Mix gives "5 of 12 in Mix". As with the bit rate, a conversion
                            // failure, such as an empty value, only clears PlayOrderInPlaylist and
                            // lets the refresh continue.
                            try
                            {
                                string playOrder = (Convert.ToInt32(media.getItemInfo("PlaylistIndex")) + 1).ToString() + " of ";
                                playOrder = playOrder + playerRef.currentPlaylist.count.ToString() + " in " + PlaylistName;
                                PlayOrderInPlaylist = playOrder;
                            }
                            catch (Exception) { PlayOrderInPlaylist = ""; }

                            // Duration in seconds, as reported by the media item.
                            MediaDuration = media.duration;

                            // Fire event to share new info.
                            this.CurrentItemChanged(this, new EventArgs());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged as General rather than Error and go no further, so
                    // no exception escapes the pool thread from here.
                    wmpLogDelegate(@"MediaItemChanged exception - " + ex.Message, PluginLogCategory.General);
                }

                // Reached both after a successful pass and after a logged failure, which is what
                // lets the next refresh acquire the lock.
                Monitor.Exit(this.mediaItemLock);
            }
        }

        private void UpdatePlayOrderInPlaylist()
        {
        }

        /// <summary>
        /// The NewState argument is ignored. The live playState is read from playerRef, so the
        /// cached PlayState and the raised event reflect the control at the moment of reading.
        /// </summary>
        private void player_PlayStateChange(int NewState)
        {
            PlayState = playerRef.playState;
            PlayStateChanged(this, new EventArgs());
        }

        #endregion Events ----------------------------------------------------------------------


		// The RemotedWindowsMediaPlayer object containing embedded WMP player control.
        private RemotedWindowsMediaPlayer rm = null;

        // These get set by the event handler (from the window that gets initialized).
        private IWMPPlayer playerRef = null;
        private IWMPSettings settingsRef = null;
        /// <summary>
        /// Filled lazily by GetPlaybackTime and reused afterwards, so position reads skip the OLE
        /// lookup chain.
        /// </summary>
        private IWMPControls iwmpControlsRef = null;


        #region Dll Imports -------------------------------------------------------------------

        /// <summary>
        /// Fills a RECT with a window's screen coordinates, using the RECT layout declared below.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowRect")]
        public static extern IntPtr GetWindowRect(IntPtr hWnd, ref RECT rect);

        /// <summary>
        /// Finds a top-level window by class name and title, returning zero when none matches.
        /// RunCommand uses it to reach the stand-alone player window.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// IsZoomed and IsIconic report whether a window is maximised or minimised. The window
        /// commands use them to choose between restoring and the opposite action.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        static extern bool IsZoomed(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool IsIconic(IntPtr hwnd);

        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hwnd);

        /// <summary>
        /// Win32 WM_SYSCOMMAND and its system-menu codes. They are sent to the player window to
        /// close, minimise, maximise or restore it as if chosen from its window menu.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_CLOSE = 0xF060;
        public const int SC_MINIMIZE = 0xF020;
        public const int SC_MAXIMIZE = 0xF030;
        public const int SC_RESTORE = 0xF120;

        /// <summary>
        /// Virtual-key codes for Alt and Enter plus the key-up flag, used with keybd_event to
        /// synthesise an Alt+Enter press.
        /// </summary>
        public const int VK_MENU = 0x12;
        public const int VK_RETURN = 0x0D;
        public const int KEYEVENTF_KEYUP = 0x0002;

        /// <summary>
        /// Injects a key event into the system input stream, so it reaches whichever window has
        /// focus rather than a chosen handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        /// <summary>
        /// Overload whose lParam is marshalled as a pointer to an ANSI string.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int SendMessage(int hWnd, // handle to destination window
            int Msg, // message
            int wParam, // first message parameter
            [MarshalAs(UnmanagedType.LPStr)] string lParam); // second message parameter

        /// <summary>
        /// Integer-lParam overload, used by the window commands with an lParam of 0.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int SendMessage(int hWnd, // handle to destination window
            int Msg, // message
            int wParam, // first message parameter
            int lParam); // second message parameter

        /// <summary>
        /// Fields in Win32 order: left, top, right, bottom. Struct layout is sequential, so
        /// reordering them would break GetWindowRect marshalling.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        #endregion --------------------------------------------------------------------------

        /// <summary>
        /// COM VARIANT_BOOL convention: true is -1 (all bits set) and false is 0.
        /// </summary>
        private const int VARIANT_TRUE = -1;
        private const int VARIANT_FALSE = 0;
		
        #region Transport Methods -------------------------------------------------------------

        /// <summary>
        /// Runs the player command with the given number.
        /// </summary>
        /// <param name="Command"></param>
        /// <returns></returns>
        public bool RunCommand(int Command)
        {
			// Returns true when a command ran or needs no action, and false for refused or unknown
			// codes, missing interfaces or any exception. The codes are: 0 toggles play and pause,
			// 8 plays, 9 pauses, 1 stops, 2 and 3 skip forward and back, 4 and 5 seek by 10 s, 202
			// toggles mute, 6 loop, 7 shuffle, 101 and 102 change playlist, and 301 to 305 act on
			// the player window.
			bool ret = true;

            try
            {
                if (rm != null)
                {
					// GetOcx has to be non-null, but the interfaces come from GetOcxObj, which can
					// itself be null; if either is missing the command fails.
					object ocx = rm.GetOcx();
					
					if (ocx != null)
					{
                        IOleObject oleObject = null;

						object obj = rm.GetOcxObj();  // Might return null.
						if (obj != null) { oleObject = obj as IOleObject; }
						
						IWMPControls control = null;
						IWMPSettings settings = null;
						IWMPPlayer player2 = null;
						
						if (oleObject != null)
						{
							// Each as-cast on the COM object performs a QueryInterface and yields
							// null when that interface isn't supported.
							control = (object)oleObject as IWMPControls;
							settings = (object)oleObject as IWMPSettings;
							player2 = (object)oleObject as IWMPPlayer;
						}
						
						// All three interfaces are required for every command, even one that uses
						// only settings, so a single missing interface makes all commands return
						// false.
						if (control != null && settings != null && player2 != null)
						{
							try
							{
								IntPtr _winmp = (IntPtr)0;

								switch (Command)
								{
									// Any state other than playing, including paused, stopped or
									// buffering, starts playback; only the playing state pauses.
									case 0:
										{
											if (player2 != null)
											{
												if (player2.playState != WMPPlayState.wmppsPlaying) { control.play(); }
												else { control.pause(); }
											}
											break;
										}
									
									case 8:
										{
											control.play();
											break;
										}

									case 9:
										{
											control.pause();
											break;
										}

									case 1:
										{
											control.stop();
											break;
										}

									case 2:
										{
											control.next();
											break;
										}

									case 3:
										{
											control.previous();
											break;
										}

									case 4:
										{
											if (control == null) { break; }

											// currentPosition is in seconds, so a track at 62.5 s
											// jumps to 72.5 s.
											control.currentPosition = control.currentPosition + 10;
											break;
										}

									case 5:
										{
											if (control == null) { break; }

											// Same step backwards: a track at 62.5 s goes back to
											// 52.5 s.
											control.currentPosition = control.currentPosition - 10;
											break;
										}
										
									case 202:
										{
											// Reads the current mute flag and writes its opposite,
											// so repeated calls alternate.
											settings.mute = !settings.mute;
											break;
										}

									case 6:
										{
											// getMode reads the current loop flag so each call
											// flips it, on to off and off to on.
											if (settings.getMode(@"loop") == true)
											{
												settings.setMode(@"loop", false);
											}
											else
											{
												settings.setMode(@"loop", true);
											}
											break;
										}

									case 7:
										{
											// Same flip as the loop command, for shuffle.
											if (settings.getMode(@"shuffle") == true)
											{
												settings.setMode(@"shuffle", false);
											}
											else
											{
												settings.setMode(@"shuffle", true);
											}

											break;
										}
										
									case 101:
										{
											// ChangePlaylist has no catch of its own, so an
											// exception thrown there lands in the catch below and
											// the command returns false.
											ChangePlaylist(true);
											break;
										}

									case 102:
										{
											ChangePlaylist(false);
											break;
										}

									case 302:
										{
											// Targets the separate player application window by
											// class and title, not this hidden form. If no such
											// window exists, the command does nothing and still
											// returns true.
											_winmp = FindWindow(@"WMPlayerApp", @"Windows Media Player");

											if (_winmp != (IntPtr)0)
											{
												if (IsZoomed(_winmp))
												{
													// A maximised window is restored and any other
													// window is maximised, so repeated calls alternate.
													SendMessage((int)_winmp, WM_SYSCOMMAND, SC_RESTORE, 0);
												}
												else
												{
													SendMessage((int)_winmp, WM_SYSCOMMAND, SC_MAXIMIZE, 0);
												}
											}

											break;
										}

									case 301:
										{
											_winmp = FindWindow(@"WMPlayerApp", @"Windows Media Player");

											if (_winmp != (IntPtr)0)
											{
												// Same toggle for minimising: a minimised window is
												// restored and any other is minimised.
												if (IsIconic(_winmp))
												{
													SendMessage((int) _winmp, WM_SYSCOMMAND, SC_RESTORE, 0);
												}
												else
												{
													SendMessage((int) _winmp, WM_SYSCOMMAND, SC_MINIMIZE, 0);
												}
											}

											break;
										}

									case 305:
										{
											_winmp = FindWindow(@"WMPlayerApp", @"Windows Media Player");

											if (_winmp != (IntPtr)0)
											{
												// Stop and close each sit in their own try, so a
												// player error in either does not prevent the close
												// message from being sent.
												try
												{
													player2.controls.stop();
												}
												catch (Exception) { }

												try
												{
													player2.close();
												}
												catch (Exception) { }

												SendMessage((int)_winmp, WM_SYSCOMMAND, SC_CLOSE, 0);
											}

											break;
										}

									case 303:
										{
											_winmp = FindWindow(@"WMPlayerApp", @"Windows Media Player");

											if (_winmp != (IntPtr)0)
											{
												// The window is brought to the front first because
												// keybd_event goes to the focused window. Alt is
												// pressed, then Enter, and they are released in
												// reverse order.
												SetForegroundWindow(_winmp);
												keybd_event(VK_MENU, 0, 0, (UIntPtr)0);
												keybd_event(VK_RETURN, 0, 0, (UIntPtr)0);
												keybd_event(VK_RETURN, 0, KEYEVENTF_KEYUP, (UIntPtr)0);
												keybd_event(VK_MENU, 0, KEYEVENTF_KEYUP, (UIntPtr)0);
											}
											break;
										}

									case 304:
										{
											// This code is reported as unsupported.
											ret = false;
											break;
										}

									case 200:
										{
											// Accepted without any action; the command returns
											// true.
											break;
										}

									case 201:
										{
											break;
										}

									default:
										{
											// Any code not listed above returns false.
											ret = false;
											break;
										}
								}
							}
							catch (Exception)
							{
								// COM errors from a command are not logged here; only failures
								// outside this block reach the logging catch below.
								ret = false;
							}
						}
						else
						{
							ret = false;
						}
					}
					else
					{
						ret = false;
					}
				}
				else
				{
					ret = false;
				}
            }
            catch (Exception ex)
            {
                // Logged as an error, and ret is forced to false.
                wmpLogDelegate(@"WMP RunCommand exception - " + ex.Message, PluginLogCategory.Error);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Raises the volume by the given step, up to 100.
        /// </summary>
        /// <param name="stepSize"></param>
        /// <returns></returns>
        public bool IncreaseVolume(int stepSize)
        {
            // Reads the volume from the control and writes it back once. With a step of 10, 85
            // becomes 95, while 90 and 95 both become 100 because the test is strict. Returns
            // false only when settings can't be reached or a call throws.
            bool ret = false;
            IWMPSettings settings = GetPlayerSettings();

            if (settings != null)
            {
                try
                {
                    if (settings.volume < (100 - stepSize))
                    {
                        settings.volume = settings.volume + stepSize;
                    }
                    else
                    {						
                        settings.volume = 100;
                    }

                    ret = true;
                }
                catch (Exception) { ret = false; }
            }

            return ret;
        }

        /// <summary>
        /// Lowers the volume by the given step, down to 0.
        /// </summary>
        /// <param name="stepSize"></param>
        /// <returns></returns>
        public bool DecreaseVolume(int stepSize)
        {
            // Mirror of IncreaseVolume: with a step of 10, 25 becomes 15, while 10 and 5 both
            // become 0.
            bool ret = false;
            IWMPSettings settings = GetPlayerSettings();

            if (settings != null)
            {
                try
                {
                    if (settings.volume > stepSize)
                    {
                        settings.volume = settings.volume - stepSize;
                    }
                    else
                    {
                        settings.volume = 0;
                    }

                    ret = true;
                }
                catch (Exception) { ret = false; }
            }

            return ret;
        }

        #endregion Transport Methods ----------------------------------------------------------

        #region WMP Interface Query Methods -------------------------------------------------

        /// <summary>
        /// Helper method for gaining access to the IWMPMedia interface.  This interface
        /// holds the properties for current track.
        /// </summary>
        /// <returns></returns>
        private IWMPMedia GetMediaInfo()
        {
            // Walks rm, GetOcx, GetOcxObj, IOleObject and IWMPCore in turn, returning null if any
            // link is missing. A throwing currentMedia also gives null. The helpers below repeat
            // this chain for other interfaces.
            IWMPMedia ret = null;

            if (rm != null)
            {
                object ocx = rm.GetOcx();
                if (ocx != null)
                {
                    object obj = rm.GetOcxObj();    // Might not always return.
                    if (obj != null)
                    {
                        IOleObject oleObject = obj as IOleObject;
                        if (oleObject != null)
                        {
                            IWMPCore media = (object)oleObject as IWMPCore;
                            if (media != null)
                            {
                                try { ret = media.currentMedia; }
                                catch (Exception) { }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Helper method for gaining access to the IWMPControls interface, which holds
        /// properties for playback time.
        /// </summary>
        /// <returns></returns>
        private IWMPControls GetIWMPControls()
        {
            // Same chain with no try, so an exception from GetOcx or GetOcxObj reaches the caller.
            IWMPControls ret = null;

            if (rm != null)
            {
                object ocx = rm.GetOcx();
                if (ocx != null)
                {
                    object obj = rm.GetOcxObj();    // Might not always return.
                    if (obj != null)
                    {
                        IOleObject oleObject = obj as IOleObject;
                        if (oleObject != null)
                        {
                            ret = (object)oleObject as IWMPControls;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Helper method for gaining access to the IWMPSettings interface.
        /// </summary>
        /// <returns></returns>
        private IWMPSettings GetPlayerSettings()
        {
            // Used by the volume methods; a null result makes every volume call report failure or
            // 0.
            IWMPSettings ret = null;

            if (rm != null)
            {
                object ocx = rm.GetOcx();
                if (ocx != null)
                {
                    object obj = rm.GetOcxObj();    // Might not always return.
                    if (obj != null)
                    {
                        IOleObject oleObject = obj as IOleObject;
                        if (oleObject != null)
                        {
                            ret = (object)oleObject as IWMPSettings;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Helper method for gaining access to the IWMPEvents interface.
        /// </summary>
        /// <returns></returns>
        private IWMPEvents GetEventsInterface()
        {
            // Returns the control's IWMPEvents view through the same chain, or null when any step
            // is missing.
            IWMPEvents ret = null;

            if (rm != null)
            {
                object ocx = rm.GetOcx();
                if (ocx != null)
                {
                    object obj = rm.GetOcxObj();    // Might not always return.
                    if (obj != null)
                    {
                        IOleObject oleObject = obj as IOleObject;
                        if (oleObject != null)
                        {
                            ret = (object)oleObject as IWMPEvents;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Helper method for gaining access to the IWMPCore interface.
        /// </summary>
        /// <returns></returns>
        private IWMPCore GetPlayerCore()
        {
            // Returns the IWMPCore view through the same chain, with no exception handling.
            IWMPCore ret = null;

            if (rm != null)
            {
                object ocx = rm.GetOcx();
                if (ocx != null)
                {
                    object obj = rm.GetOcxObj();    // Might not always return.
                    if (obj != null)
                    {
                        IOleObject oleObject = obj as IOleObject;
                        if (oleObject != null)
                        {
                            ret = (object)oleObject as IWMPCore;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Helper method for gaining access to the IWMPPlayer interface.
        /// </summary>
        /// <returns></returns>
        private IWMPPlayer GetPlayer()
        {
            // Unlike the helpers above, exceptions during the lookup are swallowed and give null.
            IWMPPlayer ret = null;

            if (rm != null)
            {
                try
                {
					object ocx = rm.GetOcx();
					if (ocx != null)
					{
						object obj = rm.GetOcxObj();    // Might not always return.
                    
						if (obj != null)
						{
							IOleObject oleObject = obj as IOleObject;
							if (oleObject != null) { ret = (object)oleObject as IWMPPlayer; }
						}
					}
                }
                catch (Exception) { }
            }

            return ret;
        }

        private IWMPPlayer4 GetPlayer4()
        {
            // Matches GetIWMPPlayer4 except that exceptions during the lookup are swallowed and
            // give null.
            IWMPPlayer4 ret = null;

            if (rm != null)
            {
                try
                {
					object ocx = rm.GetOcx();
					if (ocx != null)
					{
						object obj = rm.GetOcxObj();    // Might not always return.
                    
						if (obj != null)
						{
							IOleObject oleObject = obj as IOleObject;
							if (oleObject != null) { ret = (object)oleObject as IWMPPlayer4; }
						}
					}
                }
                catch (Exception) { }
            }

            return ret;
        }

        public string GetPlayerMode()
        {
            // "Unknown" appears only when no player is reachable. Otherwise uiMode is passed
            // through as the control reports it, and an exception from that read reaches the
            // caller.
            string uiMode = @"Unknown";
            IWMPPlayer player = GetPlayer();
            if (player != null) { uiMode = player.uiMode; }

            return uiMode;
        }


        /// <summary>
        /// Helper method for gaining access to the IWMPPlayer4 interface.
        /// </summary>
        /// <returns></returns>
        private IWMPPlayer4 GetIWMPPlayer4()
        {
            // Used for every library and playlist query below; exceptions during the lookup are
            // not caught here.
            IWMPPlayer4 ret = null;

            if (rm != null)
            {
                object ocx = rm.GetOcx();
                if (ocx != null)
                {
                    object obj = rm.GetOcxObj();    // Might not always return.
                    if (obj != null)
                    {
                        IOleObject oleObject = obj as IOleObject;
                        if (oleObject != null)
                        {
                            ret = (object)oleObject as IWMPPlayer4;
                        }
                    }
                }
            }

            return ret;
        }

        public WMPPlayState GetPlayState()
        {
            // wmppsReady is the fallback for a missing player or a failed read, so callers can't
            // tell it apart from a real ready state.
            WMPPlayState playState = WMPPlayState.wmppsReady;
            IWMPPlayer player = GetPlayer();

            if (player != null)
            {
                try { playState = player.playState; }
                catch (Exception) { }
            }

            return playState;
        }

        public double GetMediaDuration()
        {
            // Seconds; 0 when there is no current media or the read fails.
            double duration = 0;
            IWMPMedia media = GetMediaInfo();

            if (media != null)
            {
                try { duration = media.duration; }
                catch (Exception) { }
            }

            return duration;
        }

        public double GetPlaybackTime()
        {
            double playbackTime = 0;

            // Caches the controls interface on the first successful lookup; while the lookup
            // returns null, it is tried again on every call.
            if (iwmpControlsRef == null)
            {
                iwmpControlsRef = this.GetIWMPControls();
            }

            if (iwmpControlsRef != null)
            {
                // Position in seconds; 0 when unavailable or on failure.
                try { playbackTime = iwmpControlsRef.currentPosition; }
                catch (Exception) { }
            }

            return playbackTime;
        }

        /// <summary>
        /// Gets track name of current track playing.
        /// </summary>
        /// <returns></returns>
        public string GetTrackName()
        {
            // Returns an empty string, never null, when there is no media or the title can't be
            // read.
            string trackName = "";
            IWMPMedia media = GetMediaInfo();

            if (media != null)
            {
                try { trackName = media.getItemInfo("Title"); }
                catch (Exception) { }
            }

            if (trackName == null) { trackName = @""; }
            else if (trackName.Length == 0) { trackName = @""; }

            return trackName;
        }

        /// <summary>
        /// Gets album name of current track playing.
        /// </summary>
        /// <returns></returns>
        public string GetAlbumName()
        {
            // Same fallback as GetTrackName: an empty string when the album can't be read.
            string albumName = "";
            IWMPMedia media = GetMediaInfo();

            if (media != null)
            {
                try { albumName = media.getItemInfo("Album"); }
                catch (Exception) { }
            }

            if (albumName == null) { albumName = @""; }
            else if (albumName.Length == 0) { albumName = @""; }

            return albumName;
        }

        /// <summary>
        /// Helper function for returning a list of (unique) names/titles 
        /// of the specified object type.
        /// </summary>
        /// <param name="attributeName"></param>
        /// <param name="mediaType"></param>
        /// <returns></returns>
        public List<string> GetAttributeStrings(string attributeName, string mediaType)
        {
            // Asks the library for every value of attributeName among items of mediaType and
            // cleans each with CheckFieldString. It keeps the first occurrence of each non-empty
            // cleaned value, in library order, using a case-sensitive duplicate test. If an
            // exception occurs part-way, the values gathered so far are returned.
            List<string> attribList = new List<string>();

            IWMPPlayer4 player = GetIWMPPlayer4();
            if (player != null)
            {
                try
                {
                    IWMPStringCollection coll = player.mediaCollection.getAttributeStringCollection(attributeName, mediaType);

                    for (int i = 0; i < coll.count; i++)
                    {
                        string checkedString = this.CheckFieldString(coll.Item(i));
                        if ((checkedString.Length > 0) && (!attribList.Contains(checkedString)))
                        {
                            attribList.Add(checkedString);
                        }
                    }
                }
                catch (Exception ex) { System.Diagnostics.Trace.WriteLine("WMPGhost.GetAttributeStrings: " + ex); }
            }

            return attribList;
        }
		
        private string CheckFieldString(string field)
        {
            // Trims, cuts to 99 characters, then strips NULs, in that order. For example, "  abc "
            // followed by a NUL trims to "abc " plus the NUL, because Trim leaves NUL in place,
            // and then ends as "abc ". A null field throws.
            string ret = field.Trim();

            // Make sure the string is not too long
            if (ret.Length > 99)
            {
                ret = ret.Substring(0, 99);
            }

            // Make sure the string doesn't have any questionable terminating characters
            if (ret.Contains("\0"))
            {
                ret = ret.Replace("\0", "");
            }

			// The string has been cleaned
            return ret;
        }


        /// <summary>
        /// Gets the number of items currently contained in the whole media
        /// collection.
        /// </summary>
        /// <returns></returns>
        public int GetMediaCollectionLength()
        {
            // Counts every item in the library by fetching the full getAll playlist; 0 when the
            // player is unavailable or on error.
            int count = 0;

            IWMPPlayer4 player = this.GetIWMPPlayer4();
            if (player != null)
            {
                try
                {
                    count = player.mediaCollection.getAll().count;
                }
                catch (Exception) { }
            }

            return count;
        }

        /// <summary>
        /// Starts playing the selected album name.
        /// </summary>
        /// <param name="albumName"></param>
        /// <returns></returns>
        public bool PlayAlbum(string albumName)
        {
            // Replaces the current playlist with the library's items for albumName and starts
            // playback. Returns false only when the player is unreachable or a call throws.
            bool ret = false;
            IWMPPlayer4 player = this.GetIWMPPlayer4();

            if (player != null)
            {
                try
                {
                    IWMPPlaylist tracks = player.mediaCollection.getByAlbum(albumName);
                    player.currentPlaylist = tracks;
                    player.controls.play();
                    ret = true;
                }
                catch (Exception) { }
            }

            return ret;
        }

        /// <summary>
        /// Load a playlist from a given name and type.
        /// </summary>
        /// <param name="playlistType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool LoadPlaylist(PlaylistPreviewSource playlistType, string name, bool startPlayback)
        {
            // Returns false when the player is missing, or when a call throws, which is logged as
            // an error.
            bool ret = false;
            IWMPPlayer4 player = this.GetIWMPPlayer4();

            if (player == null) { return false; }

            try
            {
                // Album, Artist, Composer and Genre each replace the current playlist with a
                // library query on that field; Composer uses the generic attribute query.
                switch (playlistType)
                {
                    case PlaylistPreviewSource.Album:
                        {
                            player.currentPlaylist = player.mediaCollection.getByAlbum(name);
                            break;
                        }

                    case PlaylistPreviewSource.Artist:
                        {
                            player.currentPlaylist = player.mediaCollection.getByAuthor(name);
                            break;
                        }

                    case PlaylistPreviewSource.Composer:
                        {
                            player.currentPlaylist = player.mediaCollection.getByAttribute(@"Composer", name);
                            break;
                        }

                    case PlaylistPreviewSource.Genre:
                        {
                            player.currentPlaylist = player.mediaCollection.getByGenre(name);
                            break;
                        }

                    case PlaylistPreviewSource.Playlist:
                        {
                            break;
                        }

                    case PlaylistPreviewSource.FilePlaylist:
                        {
                            break;
                        }
                }

                if(startPlayback) { player.controls.play(); }

                ret = true;
            }
            catch (Exception ex)
            {
                wmpLogDelegate(@"LoadPlaylist error - " + ex.Message, PluginLogCategory.Error);
            }

            return ret;
        }

        /// <summary>
        /// Gets the bit rate of the current track, in kbps.
        /// </summary>
        /// <returns></returns>
        public string GetBitRate()
        {
            // Same conversion as the cached BitRate: "320000" gives "320 kbps", and any failure
            // leaves an empty string.
            string bitRate = "";
            IWMPMedia media = GetMediaInfo();

            if (media != null)
            {
                try
                {
                    string rawBitRate = media.getItemInfo("BitRate");
                    bitRate = (Convert.ToInt32(rawBitRate) / 1000).ToString() + " kbps";
                }
                catch (Exception) { }
            }

            if (bitRate == null) { bitRate = @""; }

            return bitRate;
        }

        /// <summary>
        /// Gets the position of the current track within the current playlist.
        /// </summary>
        /// <returns></returns>
        public string GetPlayOrderInPlaylist()
        {
            // Live counterpart of PlayOrderInPlaylist, with the same "5 of 12 in Mix" format.
            // Returns an empty string when the media or current playlist is missing or a read
            // fails.
            string playOrder = "";
            IWMPMedia media = GetMediaInfo();
            IWMPPlaylist playlist = null;
            IWMPPlayer player = GetPlayer();

            if (player != null)
            {
                try { playlist = player.currentPlaylist; }
                catch (Exception) { }
            }

            if (media != null && playlist != null)
            {
                try
                {
                    int index = Convert.ToInt32(media.getItemInfo("PlaylistIndex")) + 1;
                    playOrder = index.ToString() + " of ";
                    playOrder = playOrder + playlist.count.ToString() + " in " + playlist.name;
                }
                catch (Exception) { }
            }

            if (playOrder == null) { playOrder = @""; }

            return playOrder;
        }

        /// <summary>
        /// Gets the large album art image stored beside the current track, if any.
        /// </summary>
        /// <returns></returns>
        public Image GetAlbumArt()
        {
            // Looks for the large art file stored next to the track and named from its collection
            // ID. For a track in C:\Music with ID X, the path is C:\Music\AlbumArt_X_Large.jpg. A
            // missing file or any error gives null.
            Image albumArt = null;
            IWMPMedia media = GetMediaInfo();

            if (media != null && media.sourceURL != null)
            {
                try
                {
                    string folder = Path.GetDirectoryName(media.sourceURL);
                    string collectionId = media.getItemInfo("WMCollectionID");
                    string artPath = Path.Combine(folder, string.Format("AlbumArt_{0}_Large.jpg", collectionId));

                    if (File.Exists(artPath))
                    {
                        // Image.FromFile keeps the file open until the returned Image is disposed,
                        // so the caller owns the image and should dispose it.
                        albumArt = Image.FromFile(artPath);
                    }
                }
                catch (Exception) { }
            }

            return albumArt;
        }

        /// <summary>
        /// Gets artist name of current track playing.
        /// </summary>
        /// <returns></returns>
        public string GetArtistName()
        {
            // Reads currentMedia directly from the player rather than through GetMediaInfo;
            // returns an empty string when unavailable.
            string artistName = "";
            IWMPPlayer player = GetPlayer();

            if (player != null)
            {
                IWMPMedia media = null;
                try { media = player.currentMedia; }
                catch (Exception) { }

                if (media != null)
                {
                    try { artistName = media.getItemInfo("Author"); }
                    catch (Exception) { }
                }
            }

            if (artistName == null) { artistName = @""; }
            else if (artistName.Length == 0) { artistName = @""; }

            return artistName;
        }

        /// <summary>
        /// Returns 0 both when the volume really is 0 and when settings can't be read.
        /// </summary>
        public int GetVolume()
        {
            IWMPSettings settings = GetPlayerSettings();
            int volume = 0;

            if (settings != null)
            {
                try { volume = settings.volume; }
                catch (Exception) { }
            }

            return volume;
        }

        /// <summary>
        /// Passes value through without clamping, unlike IncreaseVolume and DecreaseVolume. Returns
        /// false when settings are missing or the write throws.
        /// </summary>
        public bool SetVolume(int value)
        {
            IWMPSettings settings = GetPlayerSettings();
            bool ret = true;

            if (settings != null)
            {
                try { settings.volume = value; }
                catch (Exception) { ret = false; }
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Gets the names of the library playlists, up to the given maximum.
        /// </summary>
        /// <param name="maxPlaylists"></param>
        /// <returns></returns>
        public List<string> GetPlaylists(int maxPlaylists)
        {
            // The placeholder entry stays only when the library reports no playlists or a call
            // fails before the count is read. With 30 playlists and maxPlaylists 20, the first 20
            // names are returned. With maxPlaylists 0, the placeholder is cleared and the list
            // comes back empty. A throw mid-loop returns the names read so far.
            List<string> playlistNames = new List<string>();
            playlistNames.Add(@"No playlists available");

            IWMPPlayer4 player = this.GetIWMPPlayer4();
            if (player != null)
            {
                try
                {
                    IWMPPlaylistCollection collection = player.playlistCollection;
                    if (collection != null)
                    {
                        IWMPPlaylistArray playlists = collection.getAll();
                        int numPlaylists = playlists.count;

                        if (numPlaylists > 0)
                        {
                            playlistNames.Clear();
                        }

                        if (numPlaylists > maxPlaylists)
                        {
                            numPlaylists = maxPlaylists;
                        }

                        for (int i = 0; i < numPlaylists; i++)
                        {
                            string name = playlists.Item(i).name;
                            // Same cleaning as CheckFieldString minus the trim: cut to 99
                            // characters, then strip NULs.
                            if (name.Length > 99) { name = name.Substring(0, 99); }
                            if (name.Contains("\0")) { name = name.Replace("\0", ""); }
                            playlistNames.Add(name);
                        }
                    }
                }
                catch (Exception) { }
            }

            return playlistNames;
        }

        public int GetPlaylistCount()
        {
            // Returns 0 when the player or collection is unavailable or a call throws.
            int count = 0;

            IWMPPlayer4 player = this.GetIWMPPlayer4();
            if (player != null)
            {
                try
                {
                    IWMPPlaylistCollection collection = player.playlistCollection;
                    if (collection != null)
                    {
                        IWMPPlaylistArray playlists = collection.getAll();
                        if (playlists != null) { count = playlists.count; }
                    }
                }
                catch (Exception) { }
            }

            return count;
        }

        /// <summary>
        /// Opens the passed Playlist within WMP
        /// </summary>
        /// <returns></returns>
        public bool LoadPlaylist(string playlistName, bool startPlayback)
        {
			// Finds the saved playlist with this name, using the first match, makes it current and
			// starts playback if asked.
			bool ret = false;

            IWMPPlaylist playlist = GetPlaylist(playlistName, PlaylistPreviewSource.Playlist);
            IWMPPlayer4 player = this.GetIWMPPlayer4();

            if (playlist != null && player != null)
            {
                try
                {
                    player.currentPlaylist = playlist;
                    if(startPlayback) { player.controls.play(); }
                    ret = true;
                }
                catch (Exception) { }
            }

            return ret;
		}

        /// <summary>
        /// Used by LoadPlaylist().  Returns the IWMPPlaylist to
        /// be loaded.
        /// </summary>
        /// <param name="playlistName"></param>
        /// <param name="playlistType"></param>
        /// <returns></returns>
        private IWMPPlaylist GetPlaylist(string playlistName, PlaylistPreviewSource playlistType)
        {
            // Returns null for FilePlaylist, unlisted types, a missing player or any exception.
            // For Playlist, several saved playlists may share a name, and the first in the
            // returned array wins.
            IWMPPlaylist targetPlaylist = null;
            IWMPPlayer4 player = this.GetIWMPPlayer4();

            if (player != null)
            {
                try
                {
                    IWMPPlaylistArray playlists = null;

                    switch (playlistType)
                    {
                        case PlaylistPreviewSource.Album:
                            {
                                targetPlaylist = player.mediaCollection.getByAlbum(playlistName);
                                break;
                            }

                        case PlaylistPreviewSource.Artist:
                            {
                                targetPlaylist = player.mediaCollection.getByAuthor(playlistName);
                                break;
                            }

                        case PlaylistPreviewSource.Composer:
                            {
                                targetPlaylist = player.mediaCollection.getByAttribute(@"Composer", playlistName);
                                break;
                            }

                        case PlaylistPreviewSource.Genre:
                            {
                                targetPlaylist = player.mediaCollection.getByGenre(playlistName);
                                break;
                            }

                        case PlaylistPreviewSource.Playlist:
                            {
                                playlists = player.playlistCollection.getByName(playlistName);
                                if (playlists.count > 0) { targetPlaylist = playlists.Item(0); }
                                break;
                            }
                    }
                }
                catch (Exception) { }
            }
          
            return targetPlaylist;
        }

        /// <summary>
        /// Method for gathering list of albums for a given artist's name.
        /// </summary>
        /// <param name="artistName"></param>
        /// <returns></returns>
        public List<string> GetAlbumNamesForArtist(string artistName)
        {
            // Builds the artist's tracks through GetPlaylist and collects the distinct non-empty
            // Album values, sorted with the default culture-aware comparer. A track whose album
            // can't be read is skipped, and a failed lookup yields an empty list.
            List<string> albums = new List<string>();
            IWMPPlaylist playlist = GetPlaylist(artistName, PlaylistPreviewSource.Artist);

            try
            {
                for (int i = 0; i < playlist.count; i++)
                {
                    string item = null;
                    try { item = playlist[i].getItemInfo(@"Album"); }
                    catch (Exception) { }

                    if (item != null)
                    {
                        if (item.Length > 0)
                        {
                            if (!albums.Contains(item)) { albums.Add(item); }
                        }
                    }
                }
            }
            catch (Exception) { }

            // Sort album names
            albums.Sort();

            return albums;
        }

        /// <summary>
        /// Method for gathering list of track names within a
        /// given playlist.
        /// </summary>
        /// <param name="playlistName"></param>
        /// <param name="playlistType"></param>
        /// <returns></returns>
        public List<string> GetTrackNamesForPlaylist(string playlistName, PlaylistPreviewSource playlistType)
        {
			// Returns the playlist's titles, cut to 99 characters with NULs removed. Album results
			// keep track-number order, while every other type comes back sorted alphabetically.
			List<string> trackNames = new List<string>();
            IWMPPlaylist playlist = GetPlaylist(playlistName, playlistType);
			
			
			List<IWMPMedia> tracks = new List<IWMPMedia>();
			// A null playlist leaves tracks empty, so the method returns an empty list.
			for(int i=0; playlist != null && i<playlist.count; i++)
			{
				tracks.Add(playlist[i]);
			}

			// We need to re-sort our tracks if we're playback an album - this is 
			// necessary because, even when the playlist was generated by album, 
			// tracks from multiple discs aren't in the correct order, but
			// sorting them by track number here does.  
			if(playlistType == PlaylistPreviewSource.Album)
			{
				// OrderBy is stable, so tracks with equal numbers keep their playlist order. With
				// SemiNumericComparer, "2" sorts before "10", and a non-numeric value such as
				// "1/12" or an empty string sorts after every plain number.
				tracks = tracks.OrderBy(i => i.getItemInfo("WM/TrackNumber"), new SemiNumericComparer()).ToList<IWMPMedia>();
			}


            if (playlist != null)
            {
                try
                {
                    int numTracks = playlist.count;
                    int maxItems = GetMaxPlaylistItems();

                    // Cap the number of tracks at the configured maximum
                    if (numTracks > maxItems)
                    {
                        numTracks = maxItems;
                    }

					string currentTitle;
					foreach(IWMPMedia track in tracks.Take(numTracks))
					{
						// A title that can't be read sends control to the catch, and the titles
						// collected so far are returned.
						currentTitle = track.getItemInfo(@"Title");
						if (currentTitle.Length > 99) { currentTitle = currentTitle.Remove(99); }
						if (currentTitle.Contains("\0")) { currentTitle = currentTitle.Replace("\0", ""); }
						trackNames.Add(currentTitle);
					}
					
                }
                catch (Exception ex) { System.Diagnostics.Trace.WriteLine("WMPGhost.GetTrackNamesForPlaylist: " + ex); }
            }

            if(playlistType != PlaylistPreviewSource.Album)
            {
              // Sort track names for playlists other than albums.
              trackNames.Sort();
            }

            return trackNames;
        }

        /// <summary>
        /// Starts playing the given file.
        /// </summary>
        /// <returns></returns>
        public bool PlayFile(string fileName)
        {
            // Setting URL loads the file. If the control then reports a different URL, the load
            // counts as failed and false is returned; otherwise playback starts when not already
            // playing.
            bool ret = true;
            IWMPPlayer player = this.GetPlayer();

            if (player != null)
            {
                try
                {
                    player.URL = fileName;

                    // Check to make sure we actually got a file
                    if (player.URL != fileName)
                    {
                        ret = false;
                    }
                    else if (player.playState != WMPPlayState.wmppsPlaying)
                    {
                        IWMPControls control = this.GetIWMPControls();
                        control.play();
                    }
                }
                catch (Exception)
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Method for gathering all track names within a currently active playlist.
        /// </summary>
        /// <returns></returns>
        public List<string> GetPlaylistItems()
        {
            // Returns the titles of the current playlist in play order, capped by
            // GetMaxPlaylistItems. The placeholder remains when the playlist is empty or can't be
            // read. With a cap of 0 and a non-empty playlist, the result is empty.
            List<string> trackNames = new List<string>();
            trackNames.Add(@"No items available");

            int maxItems = GetMaxPlaylistItems();

            IWMPPlayer4 player = this.GetIWMPPlayer4();
            if (player != null)
            {
                bool isOk = false;
                try
                {
                    if (player.currentPlaylist != null) { isOk = true; }
                }
                catch (Exception) { }

                if (isOk)
                {
                    int numTracks = 0;
                    try { numTracks = player.currentPlaylist.count; }
                    catch (Exception) { }

                    if (numTracks > 0) 
                    {
                        trackNames.Clear();
                    }

                    // Cap the number of tracks at the configured maximum
                    if (numTracks > maxItems)
                    {
                        numTracks = maxItems;
                    }

                    string item;
                    for (int i = 0; i < numTracks; i++)
                    {
                        try
                        {
                            // currentPlaylist is read again for each item, and each item has its
                            // own try, so a failing item is skipped and the rest are still listed.
                            IWMPMedia track = player.currentPlaylist[i];

                            if (track != null)
                            {
                                item = track.getItemInfo(@"Title");
                                if (item.Length > 99) { item = item.Remove(99); }
                                if (item.Contains("\0")) { item = item.Replace("\0", ""); }
                                trackNames.Add(item);
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }

            return trackNames;
        }

        /// <summary>
        /// Plays the first item in the current playlist with the given title.
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public bool SetPlaylistItem(string itemName)
        {
            // Linear search for an exact, case-sensitive title match. The first match is played
            // and the search stops; false means no title matched or the player is unreachable.
            bool ret = false;
            IWMPPlayer player = GetPlayer();

            if (player != null)
            {
                int numTracks = 0;
                try { numTracks = player.currentPlaylist.count; }
                catch (Exception) { }

                for (int i = 0; i < numTracks; i++)
                {
                    try
                    {
                        IWMPMedia track = player.currentPlaylist[i];

                        if (track != null)
                        {
                            if (track.getItemInfo("Title") == itemName)
                            {
                                player.controls.playItem(track);
                                ret = true;
                                break;
                            }
                        }
                    }
                    catch (Exception) { }
                }
            }

            return ret;
        }

        public bool LoadPlaylistItemByIndex(int index)
        {
            // index is zero-based and has to be below the item count: with 12 items, 11 plays the
            // last item and 12 returns false.
            bool ret = false;
            IWMPPlayer player = GetPlayer();

            if (player != null)
            {
                int numTracks = 0;
                try 
                { 
                    numTracks = player.currentPlaylist.count;
                    if (index < numTracks)
                    {
                        player.controls.playItem(player.currentPlaylist[index]);
                        ret = true;
                    }
                }
                catch (Exception) { }                
            }

            return ret;
        }

        /// <summary>
        /// Plays the first item in the current playlist whose title ends with the given name.
        /// </summary>
        /// <param name="itemName"></param>
        /// <returns></returns>
        public bool LoadItemForFilePlaylist(string itemName)
        {
            // Matches by suffix against the cleaned titles from GetPlaylistItems, in play order,
            // and passes the first match to SetPlaylistItem. The return value means a listed title
            // matched, not that playback changed. An empty itemName matches the first entry.
            bool ret = false;

            List<string> playlistItems = GetPlaylistItems();

            foreach (string item in playlistItems)
            {
                if (item.EndsWith(itemName))
                {
                    SetPlaylistItem(item);
                    ret = true;
                    break;
                }
            }

            return ret;

        }

        /// <summary>
        /// For displaying currently loaded playlist.
        /// </summary>
        /// <returns></returns>
        public string GetPlaylistName()
        {
            // Returns an empty string when there is no player or no current playlist.
            string name = "";
            IWMPPlayer player = GetPlayer();

            if (player != null)
            {
                try { name = player.currentPlaylist.name; }
                catch (Exception) { }
            }

            return name;
        }

        /// <summary>
        /// Moves to the next or previous saved playlist, wrapping around at the ends. With 5
        /// playlists, forward from index 4 goes to 0 and back from 0 goes to 4. Nothing here
        /// catches exceptions, so a missing interface or empty collection throws to the caller.
        /// </summary>
        public void ChangePlaylist(bool Forward)
        {
            if (rm != null)
            {
                object ocx = rm.GetOcx();

                if (ocx != null)
                {
                    object obj = rm.GetOcxObj();

                    IOleObject oleObject = null;
                    if (obj != null) { oleObject = obj as IOleObject; }

                    if (oleObject != null)
                    {
                        IWMPPlayer4 player = (object)oleObject as IWMPPlayer4;
                        IWMPSettings settings = (object)oleObject as IWMPSettings;

                        IWMPPlaylistCollection list = player.playlistCollection;
                        IWMPPlaylistArray playLists = list.getAll();
                        IWMPPlaylist currentPlaylist = player.currentPlaylist;

                        int currentIndex = 0;

                        // The position is found by comparing names, and the loop keeps the last
                        // match. A current playlist whose name isn't in the collection leaves
                        // index 0, so forward goes to the second saved playlist and back goes to
                        // the last.
                        for (int i = 0; i < (playLists.count); i++)
                        {
                            if (currentPlaylist.name == playLists.Item(i).name)
                            {
                                currentIndex = i;
                            }
                        }

                        // autoStart is set before the playlist is assigned so that the newly
                        // assigned list starts playing.
                        settings.autoStart = true;

                        if(Forward) // Or should be named 'next'.
                        {
                          if (currentIndex < (playLists.count - 1))
                          {
                            currentPlaylist = playLists.Item(currentIndex + 1);
                          }
                          else
                          {
                            currentPlaylist = playLists.Item(0);
                          }

                          player.currentPlaylist = currentPlaylist;
                        }
                        else // 'Previous'.
                        {
                          if(currentIndex > 0)
                          {
                              currentPlaylist = playLists.Item(currentIndex - 1);
                          }
                          else
                          {
                              currentPlaylist = playLists.Item(playLists.count - 1);
                          }

                          player.currentPlaylist = currentPlaylist;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Gets the maximum number of playlist items to list, from the settings.
        /// </summary>
        /// <returns></returns>
        internal int GetMaxPlaylistItems()
        {
            // Returns 99999 unless LimitMenuItems is exactly "true", case-sensitive. In that case
            // MaxPlaylistItems is parsed, and if parsing fails TryParse leaves 0, so the listing
            // methods return empty lists. A null setting keeps 99999.
            int maxItems = 99999;

            if (getSettingDelegate("LimitMenuItems") == "true")
            {
                string setting = getSettingDelegate("MaxPlaylistItems");
                if (setting != null)
                {
                    int.TryParse(setting, out maxItems);
                }
            }

            return maxItems;
        }

        #endregion WMP Interface Query Methods ----------------------------------------------

        #region Utility Methods -------------------------------------------------------------

        /// <summary>
        /// Closes the player and removes the embedded control.
        /// </summary>
        public void ClosePlayer()
        {
            // After this, rm is null, so every helper returns null and the public methods fall
            // back to their defaults or false.
            IWMPPlayer player = this.GetPlayer();
            if (player != null) { player.close(); }

            if (rm != null)
            {
                if (this.Controls.Contains(rm))
                {
                    this.Controls.Remove(rm);
                }

                rm.Dispose();
                rm = null;
            }
        }

        /// <summary>
        /// Ends the first running wmplayer process.
        /// </summary>
        public void KillWMP()
        {
            // Ends only the first process whose name equals "wmplayer" exactly, using a
            // case-sensitive culture comparison, and then releases its handle with Close. Kill
            // does not wait for the process to exit.
            Process[] psList = Process.GetProcesses();
            string wmp = @"wmplayer";

            for (int i = 0; i < psList.Length; i++)
            {
                if (String.Compare(wmp, psList[i].ProcessName) == 0)
                {
                    psList[i].Kill();
                    psList[i].Close();
                    break;
                }
            }
        }

        /// <summary>
        /// Disposes components only when called with disposing true, then lets the base form
        /// release the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		
        /// <summary>
        /// Method for hiding WMP form and set positioning attributes.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds an extended window-style bit to whatever the base class supplies; this
                // getter runs each time the window handle is created.
                cp.ExStyle |= 0x80;
                return cp;
            }
        }

        #endregion Utility Methods ---------------------------------------------------------

        // Ensures that the width and height are 0 and the form is hidden on load.
        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.ClientSize = new System.Drawing.Size(0, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WMPGhost";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "WMPGhost";

            this.ResumeLayout(false);

            // These fixes were added for WMP 12 webcontrol (To get rid of all WS Control Stuff)
            this.Width = 0;
            this.Height = 0;
            this.Hide();
        }


        // A comparer needed so that 2 > 10 (instead of the default string comparison of "2" > "10").
        public class SemiNumericComparer : IComparer<string> 
        {
            /// <summary>
            /// Two numeric values compare as integers, so "2" is less than "10". A numeric value
            /// sorts before a non-numeric one, so "9" comes before "A". Otherwise the text is
            /// compared without regard to case, so "a" equals "A".
            /// </summary>
            public int Compare(string s1, string s2)
            {
                //first, if either string is numeric and the other isn't, the numeric is less.
                //If both are numeric (or both aren't) then we can technically use a normal
                //string comparison becasue they'll be the same length and therefore make
                //the correct number comparison. I think.

                if (IsNumeric(s1) && IsNumeric(s2))
                {
                    // Each test converts again. Together the three tests cover every outcome, so
                    // the code below runs only when at least one side isn't numeric.
                    if (Convert.ToInt32(s1) > Convert.ToInt32(s2))
                    {
                        return 1;
                    }

                    if (Convert.ToInt32(s1) < Convert.ToInt32(s2))
                    {
                        return -1;
                    }

                    if (Convert.ToInt32(s1) == Convert.ToInt32(s2))
                    {
                        return 0;
                    }
                }

                if (IsNumeric(s1) && !IsNumeric(s2))
                {
                    return -1;
                }
                
                if (!IsNumeric(s1) && IsNumeric(s2))
                {
                    return 1;
                }
                
                return string.Compare(s1, s2, true);
            }


            /// <summary>
            /// Tests by converting the text to Int32, and only a FormatException means not numeric.
            /// Text outside the Int32 range therefore throws OverflowException out of the comparer,
            /// and a null value throws as well.
            /// </summary>
            public static bool IsNumeric(object value)
            {
                try
                {
                    int i = Convert.ToInt32(value.ToString());
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
        }
    }
}
