using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Vectir.Settings;
using Vectir.Wizard;
using Vectir.ControlLib.Utility;
using Vectir.ControlLib.Controls;

namespace Vectir
{


    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : VectirWindow
    {

        //updated on save from plugin UI
        private bool OnSavePluginSetting(int profileId, string key, string pwd)
        {
            if (key == "__pwd__")
            {
                if (cfgMngr.ConfigNodes.Count == 0)
                    LoadDefaultProfiles(pwd);
            }
            else
            {
                SettingsManager.SavePluginSetting(profileId, key, pwd);
            }
            return true;
        }

        private void LoadDefaultProfiles(string pwd)
        {
            int typeStart = pwd.IndexOf("[");
            int typeEnd = pwd.IndexOf("]");
            int resStart = pwd.IndexOf("[", typeStart + 1);
            int resEnd = pwd.IndexOf("]", typeEnd + 1);

            if (typeStart == -1 || typeEnd < 1 || resStart < 1 || resEnd < 1)
            {
                return;
            }

            string type = pwd.Substring(typeStart + 1, typeEnd - (typeStart + 1));
            string item = pwd.Substring(resStart + 1, resEnd - (resStart + 1));

            //compute resolution
            int xPos = item.IndexOf("x");
            int xres = 0, yres = 0;
            string resy = xPos >= 0 ? item.Substring(xPos + 1) : "";
            string resx = xPos >= 0 ? item.Substring(0, xPos) : "";
            int.TryParse(resy, out yres);
            int.TryParse(resx, out xres);

            string file = null;
            string profile = null;
            string copyLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Vectir";
            ImportProfilesDelegate importProfiles = new ImportProfilesDelegate(ImportProfilesOnUIThreadMethod);

            if (type == "tablet" || type == "desktop")
            {
                if (type == "desktop")
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, TimeSpan.FromSeconds(8), importProfiles, copyLocation + "\\ProLayout1280x1024.vxr", "ProLayout1280x1024");
                    file = copyLocation + "\\ProLayout800x600.vxr";
                    profile = "ProLayout800x600";
                }
                else
                {
                    file = copyLocation + "\\ProLayout720.vxr";
                    profile = "ProLayout720";
                }
            }
            else if (xres >= 480 && yres >= 800)
            {
                file = copyLocation + "\\ProLayout480.vxr";
                profile = "ProLayout480";
            }
            else if (xres == 360 && yres == 640)
            {
                file = copyLocation + "\\ProLayout360.vxr";
                profile = "ProLayout360";
            }
            else if (xres >= 320 && yres >= 480) //iphone/ipod
            {
                file = copyLocation + "\\ProLayoutIPhone.vxr";
                profile = "ProLayoutIPhone";
            }
            else
            {
                file = copyLocation + "\\Profile-1.vxr";
                profile = "Profile-1";
            }

            //copy the specified file into the profile directory
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, TimeSpan.FromSeconds(8), importProfiles, file, profile);
        }

        private void ImportProfilesOnUIThreadMethod(string fileName, string profileName)
        {
            cfgMngr.ImportFile(fileName, profileName, false);
        }

        private void MainWindow_Activated(object sender, EventArgs e)
        {
            if (splash != null)
            {
                this.Activate();
                splash.Close();
                splash = null;

                this.Topmost = true;
                this.Focus();
                this.Activate();
                this.Topmost = false;
            }

            if (SettingsManager.GetApplicationSetting("__CheckUpdates__") == "YES")
            {
                if ((DateTime.Now - this.dtLastUpdateCheck).TotalHours > 12)
                {
                    this.dtLastUpdateCheck = DateTime.Now;
                    cmndHandler.CheckVersions(true);
                }
            }
            
        }

        private void ShowSplash()
        {
            Stream str = Vectir.Resource.ResMgr.GetStream("others.vectirsplsh.png");
            if( str != null)
            {
                System.Drawing.Image imgSplash;
                using (System.Drawing.Image loaded = System.Drawing.Image.FromStream(str))
                    imgSplash = new System.Drawing.Bitmap(loaded);
                if( imgSplash != null )
                {
                    splash = new VectirSplash.SplashScreen(imgSplash);
                    splash.Show();
                }
                str.Close();
                str.Dispose();
            }
        }

        private void UpdateSplashText(string v)
        {
            if(splash != null)
                splash.SetText(v);
        }

        private void MainWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (IsTextBoxUndoSupported() == true)
            {
                textBoxLog.UndoLimit = 0;
            }

            if (IsFirstInstall() == true)
            {
                //We should put on hold all tasks until this step is done
                RunHardwareSetup();
            }

            if (winLaunch == true)
            {
                winLaunch = false;

                //Check if we launched in the background
                if (SettingsManager.GetApplicationSetting("__StartMinimized__") == "YES")
                {
                    this.WindowState = WindowState.Minimized;

                    string hideTaskbar = SettingsManager.GetApplicationSetting("__HideTaskbar__");
                    if (hideTaskbar == "YES")
                        this.ShowInTaskbar = false;
                }
            }

            if (eventManager.IsRegistered == false && trialMessageDisplayed == false)
            {
                ShowTrialMessage(eventManager.TrialDaysLeft, winLaunchTrialCheck);
                winLaunchTrialCheck = false;
            }

            WriteRegAppState(RunLevel.normal);

            if (this.closing == false && dbError == true)
            {
                MessageProvider.ShowMessageBox("vectiruiwindow_6");
            }
            else if (this.closing == false && cfgMngr.DataBaseLoadedOk == false)
            {
                if (cfgMngr.DatabaseError != null)
                    MessageProvider.ShowError(cfgMngr.DatabaseError);
                else
                    MessageProvider.ShowMessageBox("vectiruiwindow_7");
            }

            Thread.Sleep(100);
            this.Cursor = Cursors.Arrow;

            windowLoaded = true;
        }

        public void RunHardwareSetup()
        {
            setupMngr.BeginBlockingMode();

            SetupWindow.WizardFinishedDelegate wizDelegate = new SetupWindow.WizardFinishedDelegate(OnSetupWizardFinished);
            SetupWindow wiz = new SetupWindow(wizDelegate);
            wiz.Closed += new EventHandler(setupWindow_Closed);
            wiz.ShowDialog();

        }

        private void setupWindow_Closed(object sender, EventArgs e)
        {
            setupMngr.EndBlockingMode();

            ///HACK.. on some PC's it is not bring back to the forefront
            this.Topmost = true;
            this.Focus();
            this.Activate();
            this.Topmost = false;

        }

        private void OnSetupWizardFinished(WizardResults results)
        {
            if (results.WizardComplete == false)
                return;

            bool phoneSelected = results.BluetoothEnabled || results.WiFiEnabled;

            if (IsFirstInstall() == false)
            {
                if (phoneSelected)
                {
                    cfgMngr.ImportDefaultProfiles(results.SelectedPhone, false);
                }

                if (results.AutoSetupWiFi == true)
                {
                    pluginMngr.AutoSetupWiFi();
                }
                return;
            }

            string restartStr = "";

            if (phoneSelected)
                restartStr = "Installation Complete.";

            if (results.BluetoothEnabled == true)
                restartStr += "\nYour phone is registered for mobile automation.";

            if (phoneSelected)
            {
                cfgMngr.ImportDefaultProfiles(results.SelectedPhone, true);
                restartStr = restartStr + "\nYour " + ((int)results.SelectedPhone).ToString();
            }

            if (IsFirstInstall() == true)
            {
                ClearFirstInstall();

                FirstInstallDelegate firstInstall = new FirstInstallDelegate(OnFirstInstall);
                firstInstall.BeginInvoke(restartStr, null, null);
            }
        }
    }
}
