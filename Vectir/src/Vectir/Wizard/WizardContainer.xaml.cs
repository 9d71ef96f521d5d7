/*
 * A setup wizard hosts a sequence of WizardPage user controls in PageHost, starting with a single
 * control-mode selection page and appending IR, phone-selection, Bluetooth and WiFi pages
 * according to the modes chosen there. Next and Back move currentPageIndex through
 * userControlCollection. Returning to the first page removes the appended pages, so they are
 * rebuilt from the current selection on the next advance. On the last page Next becomes Finish;
 * pressing it gathers the choices into WizardResults and passes them to the delegate from
 * BindWizardFinishedDelegate, which must be bound before then.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Collections.ObjectModel;
using Vectir.ControlLib.Controls;

namespace Vectir.Wizard
{
	public partial class WizardContainer
	{
		/// <summary>
		/// Position of the shown page in userControlCollection; both navigation handlers clamp it
		/// to the collection's bounds.
		/// </summary>
		int currentPageIndex;
		/// <summary>
		/// Set when Next reaches the last page past the mode page and cleared by OnWizardBack;
		/// while set, the next Continue finishes the wizard instead of advancing.
		/// </summary>
		bool isBackBtnClicked;
		
		/// <summary>
		/// Refreshed from PageHost.Content by ConfigUsercontrolCollections after each navigation.
		/// </summary>
		WizardPage currentPage;
		public ObservableCollection<UserControl> userControlCollection;
		/// <summary>
		/// Stays null until BindWizardFinishedDelegate is called, yet both finish paths invoke it.
		/// </summary>
		SetupWindow.WizardFinishedDelegate wizardFinishedDelegate;
		public WizardContainer()
		{
			InitializeComponent();
			
			
			userControlCollection = new ObservableCollection<UserControl>();
			// Only the mode page exists at start; OnWizardContinue appends the rest.
			userControlCollection.Add(new PageSelectControlMode());
			
	
			Loaded += new RoutedEventHandler(WizardContainer_Loaded);
		}

		public void BindWizardFinishedDelegate(SetupWindow.WizardFinishedDelegate wizardFinishedDelegate)
		{
			this.wizardFinishedDelegate = wizardFinishedDelegate;
		}

		void WizardContainer_Loaded(object sender, RoutedEventArgs e)
		{
			if (userControlCollection == null)
			{
				throw new Exception("No User Controls Set for Wizard");
			}

			// Each item is cast to WizardPage, so a UserControl that does not derive from it
			// throws here.
			var e1 = userControlCollection.GetEnumerator();
			while (e1.MoveNext())
			{
				var p = e1.Current;
				((WizardPage)p).BindNextButtonEnabledDelegate(NextButtonEnabledDelegate);
			}
			PageHost.Content = userControlCollection[0];
			currentPage = (WizardPage)userControlCollection[0];
			// The first page is activated directly, so the header image is not set until a later
			// navigation.
			currentPage.OnPageActivated();
			TitleText.Text = currentPage.PageTitle;
		}

		public bool WizardFinished { get; private set; }

		void NextButtonEnabledDelegate(bool state)
		{
			NextButton.IsEnabled = state;
		}

		WizardResults GetWizardResults()
		{
			var result = new WizardResults();
			WizardPage tmpPage = null;

			// Pages are found by id; the phone page is read only when Bluetooth or WiFi is on,
			// since only then is it added.
			tmpPage = GetPageById(WizardPageId.SelectControlMode);
			var tmpPageSelectControlMode = tmpPage as PageSelectControlMode;

			result.BluetoothEnabled = tmpPageSelectControlMode.BluetoothEnabled;
			result.WiFiEnabled = tmpPageSelectControlMode.WiFiEnabled;
			result.IREnabled = tmpPageSelectControlMode.IREnabled;

			if (result.BluetoothEnabled || result.WiFiEnabled)
			{
				tmpPage = GetPageById(WizardPageId.SelectPhone);
				var tmpSelectPhonePage = tmpPage as PageSelectMobilePhone;
				result.SelectedPhone = tmpSelectPhonePage.SelectedPhone;
			}

			if (result.WiFiEnabled)
			{
				var wifiSetupPage = GetPageById(WizardPageId.WiFiSetup) as PageWiFiSetup;
				// IsChecked is a nullable bool, so the cast throws if the radio button is
				// indeterminate.
				if ((bool) wifiSetupPage.autoWiFiSetupRadioBtn.IsChecked)
				{
					result.AutoSetupWiFi = true;
				}
			}
			return result;
		}

		void OnWizardContinue(object sender, RoutedEventArgs e)
		{
			if (isBackBtnClicked)
			{
				if (currentPage is PageWiFiSetup)
				{
					var wifiSetupPage = GetPageById(WizardPageId.WiFiSetup) as PageWiFiSetup;
					wifiSetupPage.borderWiFiSetup.Visibility = Visibility.Hidden;
					wifiSetupPage.borderWiFiSetupResults.Visibility = Visibility.Visible;
				}
				else if (currentPage is PageBluetoothSetup)
				{
					var bluetoothSetupPage = GetPageById(WizardPageId.BluetoothSetup) as PageBluetoothSetup;
					bluetoothSetupPage.borderBtSetup.Visibility = Visibility.Hidden;
					bluetoothSetupPage.borderBtSetupResults.Visibility = Visibility.Visible;
				}

				FinishButton.Visibility = Visibility.Visible;
				FinishButton.Content = "Close";
				NextButton.IsEnabled = false;
				BackButton.IsEnabled = false;

				// Results come from the page instances still held in the collection.
				var result = GetWizardResults();
				result.WizardComplete = true;
				wizardFinishedDelegate(result);
				return;
			}

			BackButton.IsEnabled = true;
			// The index moves before pages are appended, so leaving the mode page lands on the
			// first appended page at index 1.
			currentPageIndex++;

			// Pages are appended in the order IR, phone, Bluetooth, WiFi, with one phone page
			// shared by Bluetooth and WiFi; for example, Bluetooth plus WiFi gives [mode, phone,
			// Bluetooth, WiFi].
			if (currentPage.PageId == WizardPageId.SelectControlMode)
			{
				var selectControlmodePage = currentPage as PageSelectControlMode;
				bool needTobluetoothPage = false;

				if (selectControlmodePage.IREnabled)
				{
					var irSetupPage = new PageIRSetup();
					irSetupPage.BindNextButtonEnabledDelegate(NextButtonEnabledDelegate);
					userControlCollection.Add(irSetupPage);
				}

				if (selectControlmodePage.BluetoothEnabled)
				{
					var selectPhonePage = new PageSelectMobilePhone();
					selectPhonePage.BindNextButtonEnabledDelegate(NextButtonEnabledDelegate);
					userControlCollection.Add(selectPhonePage);
					needTobluetoothPage = true;

					var bluetoothSetupPage = new PageBluetoothSetup();
					bluetoothSetupPage.BindNextButtonEnabledDelegate(NextButtonEnabledDelegate);
					userControlCollection.Add(bluetoothSetupPage);
				}

				if (selectControlmodePage.WiFiEnabled)
				{
					if (!needTobluetoothPage)
					{
						var selectPhonePage = new PageSelectMobilePhone();
						selectPhonePage.BindNextButtonEnabledDelegate(NextButtonEnabledDelegate);
						userControlCollection.Add(selectPhonePage);
					}

					var wifiSetupPage = new PageWiFiSetup();
					wifiSetupPage.BindNextButtonEnabledDelegate(NextButtonEnabledDelegate);
					userControlCollection.Add(wifiSetupPage);
				}
			}

			// With no mode chosen nothing is appended, so index 1 is clamped to 0, Next is
			// disabled and the mode page is shown again.
			if (currentPageIndex >= userControlCollection.Count - 1)
			{
				currentPageIndex = userControlCollection.Count - 1;
				NextButton.IsEnabled = false;
			}

			PageHost.Content = userControlCollection[currentPageIndex];
			ConfigUsercontrolCollections(userControlCollection[currentPageIndex]);

			// Checked after ConfigUsercontrolCollections updated currentPage, so Finish mode
			// starts only on a last page that is not the mode page.
			if (currentPageIndex >= userControlCollection.Count - 1)
			{
				currentPageIndex = userControlCollection.Count - 1;
				if (currentPage.PageId != WizardPageId.SelectControlMode)
				{
					isBackBtnClicked = true;
					FinishButton.Visibility = Visibility.Hidden;
					NextButton.Content = "Finish";
				}
			}
		}

		void OnWizardBack(object sender, RoutedEventArgs e)
		{
			// Going back leaves Finish mode and re-enables both buttons before the index moves.
			isBackBtnClicked = false;
			FinishButton.Visibility = Visibility.Visible;
			NextButton.Content = "Next";
			ConfigureBackBtn();

			currentPageIndex--;
			// Reaching index 0 also makes ConfigUsercontrolCollections drop every appended page.
			if (currentPageIndex <= 0)
			{
				currentPageIndex = 0;
				BackButton.IsEnabled = false;
			}

			PageHost.Content = userControlCollection[currentPageIndex];
			ConfigUsercontrolCollections(userControlCollection[currentPageIndex]);
		}

		void ConfigureBackBtn()
		{
			NextButton.IsEnabled = true;
			BackButton.IsEnabled = true;
		}

		/// <summary>
		/// Scans the whole collection, so the last page with a matching id wins; returns null when
		/// none matches.
		/// </summary>
		WizardPage GetPageById(WizardPageId pageId)
		{
			WizardPage foundPage = null;

			WizardPage tmpPage;
			var e = userControlCollection.GetEnumerator();
			while (e.MoveNext())
			{
				tmpPage = (WizardPage)e.Current;
				if (tmpPage.PageId == pageId)
				{
					foundPage = tmpPage;
				}
			}

			return foundPage;
		}

		void ConfigUsercontrolCollections(UserControl page)
		{
			// Reads the page from PageHost.Content rather than the parameter, so callers set the
			// content first.
			currentPage = PageHost.Content as WizardPage;

			if (currentPage.HeaderImgSrc != null)
			{
				var bitmapImage = new BitmapImage();
				bitmapImage.BeginInit();
				// HeaderImgSrc is resolved relative to the application's pack root.
				bitmapImage.UriSource = new Uri(new Uri("pack://application:,,,/"), currentPage.HeaderImgSrc);
				bitmapImage.EndInit();

				HeaderImage.Source = bitmapImage;
			}

			if (currentPage.PageId == WizardPageId.SelectControlMode)
			{
				// Pages to remove are gathered first, because removing from an
				// ObservableCollection while enumerating it throws.
				var removePages = new List<UserControl>();
				var e = userControlCollection.GetEnumerator();
				while (e.MoveNext())
				{
					var aPage = e.Current as WizardPage;
					switch (aPage.PageId)
					{
							case WizardPageId.SelectPhone:
							case WizardPageId.BluetoothSetup:
							case WizardPageId.WiFiSetup:
							case WizardPageId.IRSetup:
							removePages.Add(e.Current);
						break;
					}
				}

				var cc = removePages.GetEnumerator();
				while (cc.MoveNext())
				{
					userControlCollection.Remove(cc.Current);
				}
			}
			TitleText.Text = currentPage.PageTitle;
			currentPage.OnPageActivated();
		}

		/// <summary>
		/// While either navigation button is enabled the wizard is unfinished, so the user confirms
		/// before an incomplete result is reported; after Finish both are disabled and the gathered
		/// results are reported with WizardClosed set.
		/// </summary>
		void OnWizardFinishClose(object sender, RoutedEventArgs e)
		{
			try
			{
				// The container's grandparent is expected to be a Window; a failed cast or any
				// later exception is swallowed by the empty catch.
				FrameworkElement bPage = (FrameworkElement)this.Parent;
				Window parentWindow = (Window)bPage.Parent;
				if (BackButton.IsEnabled || NextButton.IsEnabled)
				{
					string warning = SetupLib.Languages.L.NOT_COMPLETED_WARNING;
					if (VectirMessageBoxes.ShowWarningYesNo(warning) == MessageBoxResult.Yes)
					{
						parentWindow.Close();
						WizardResults wizardResults = new WizardResults();
						wizardResults.WizardComplete = false;
						wizardFinishedDelegate(wizardResults);
					}
				}
				else
				{
					var result = GetWizardResults();
					result.WizardComplete = false;
					result.WizardClosed = true;
					wizardFinishedDelegate(result);
					parentWindow.Close();
				}
			}
			catch (Exception)
			{ }

		}
	}
}
