/*
 * Wizard window that builds its view model from the module and display-again flag and binds it as
 * DataContext. It passes its own Close so the view model's commands can end the dialog, and
 * WizardResult then reads the view model's result.
 */
using Valdetra.GettingStarted.Data;
using Valdetra.GettingStarted.ViewModels;
using System.Windows;

namespace Valdetra.GettingStarted.Views
{
    /// <summary>
    /// Interaction logic for GettingStartedWizardView.xaml
    /// </summary>
    internal partial class GettingStartedWizardView : Window
    {
        private GettingStartedWizardViewModel model;

        #region Pubic Properties
        public WizardResult WizardResult => model.Result;
        #endregion

        public GettingStartedWizardView(WizardModule module, bool displayAgain)
        {
            InitializeComponent();

            model = new GettingStartedWizardViewModel(module, displayAgain, Close);
            DataContext = model;
        }
    }
}
