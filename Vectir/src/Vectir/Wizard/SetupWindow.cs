/*
 * Creates the setup window and passes the caller's callback, which takes WizardResults, to its
 * wizard control.
 */
using Vectir.ControlLib.Controls;

namespace Vectir.Wizard
{
    public partial class SetupWindow : VectirWindow
    {
        public SetupWindow(WizardFinishedDelegate e)
        {
            InitializeComponent();

            // This runs after InitializeComponent, which creates wizardControl.
            wizardControl.BindWizardFinishedDelegate(e);
        }

        public delegate void WizardFinishedDelegate(WizardResults wizardResults);
    }
}
