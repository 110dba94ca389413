/*
 * Forwards the wizard and PDF calls to one getting-started implementation, which
 * GettingStartedService creates when this object is built. The wizard result is copied field by
 * field into a new WizardResultInterop, so the caller gets a COM-visible object rather than the
 * inner IWizardResult.
 */
using Valdetra.GettingStarted;
using Valdetra.GettingStarted.Data;

namespace Valdetra.Interop
{
    class GettingStartedInterop : IGettingStartedInterop
    {
        private readonly GettingStarted.Abstract.IGettingStarted gettingStarted;
        
        public GettingStartedInterop()
        {
            gettingStarted = new GettingStartedService().CreateInstance();
        }

        public IWizardResultInterop DisplayGettingStartedWinzardDlg(int hWnd, WizardModuleInterop module, bool displayAgain)
        {
            // The module is cast to WizardModule, whose members are in the same order, and
            // displayAgain is passed through unchanged.
            IWizardResult result = gettingStarted.DisplayGettingStartedWinzardDlg(hWnd, (WizardModule)module, displayAgain);
            return new WizardResultInterop
            {
                Command = (WizardCommandInterop)result.Command,
                DisplayAgain = result.DisplayAgain,
                Options = result.Options
            };
        }

        public void OpenPdfForFile(string projectPath)
        {
            gettingStarted.OpenPdfForFile(projectPath);
        }
    }
}
