/*
 * Integer codes for the player's playback, mute, shuffle and repeat states. Here playing is 1,
 * while PlayerState in Main.cs uses 0 for Playing, so the two numberings can't be swapped.
 */
namespace Winamp
{
	/// <summary>
	/// Status codes for Winamp player
	/// </summary>
	public class StatusCodes
	{
		// player state
		public const int PLAYER_STATE_PAUSED_STOPPED	=	0;
		public const int PLAYER_STATE_PLAYING			=	1;

		// mute state
		public const int MUTE_OFF						=	0;
		public const int MUTE_ON						=	1;

		// shuffle state
		public const int SHUFFLE_OFF					=	0;
		public const int SHUFFLE_ON						=	1;

		// repeat state
		public const int REPEAT_OFF						=	0;
		public const int REPEAT_ON						=	1;
		/// <summary>
		/// Repeat has a third state beyond on and off, so code that treats the value as a boolean
		/// would read 2 as on.
		/// </summary>
		public const int REPEAT_ONE						=	2;
	}
}
