/*
 * Entry points: show the wizard under a native owner window, or open a project's companion PDF.
 */
using Valdetra.GettingStarted.Data;

namespace Valdetra.GettingStarted.Abstract
{
    public interface IGettingStarted
    {
        IWizardResult DisplayGettingStartedWinzardDlg(int hWnd, WizardModule module, bool displayAgain);
        void OpenPdfForFile(string projectPath);
    }
}
