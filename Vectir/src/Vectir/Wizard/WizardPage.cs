using System;
using System.Windows.Controls;

namespace Vectir.Wizard
{
    /// <summary>
    /// A page of the setup wizard: its title and id, what it does when it is shown, and the
    /// header image of the wizard while it is shown. A page enables the wizard's Next button
    /// through the delegate the wizard binds.
    /// </summary>
    public abstract class WizardPage : UserControl
    {
        protected Action<bool> nextButtonEnabledDelegate;

        public abstract string PageTitle { get; }

        public abstract WizardPageId PageId { get; }

        public virtual string HeaderImgSrc
        {
            get { return null; }
        }

        public abstract void OnPageActivated();

        public void BindNextButtonEnabledDelegate(Action<bool> nextButtonEnabled)
        {
            nextButtonEnabledDelegate = nextButtonEnabled;
        }
    }
}
