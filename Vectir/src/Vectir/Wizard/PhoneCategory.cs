/*
 * Lists phone categories: five for one maker's models, then most makers as a plain and TouchScreen
 * pair, ending with keypad and touch-screen Other entries.
 */
using System.Windows;
using System.Windows.Controls;

namespace Vectir.Wizard
{
	/// <summary>
	/// The categories of phones that we support.
	/// </summary>
	public enum PhoneCategory
	{
		BlackberryBoldCurveTour,
		BlackberryPearl,
		BlackberryStorm,
		Blackberry8800Series,
		BlackberryTorch,
		HTC,
		LG,
		LGTouchScreen,
		Motorola,
		MotorolaTouchScreen,
		Nokia,
		NokiaTouchScreen,
		Samsung,
		SamsungTouchScreen,
		SonyEricsson,
		SonyEricssonTouchScreen,
		OtherKeypadPhone,
		OtherTouchScreenPhone,
	}
}
