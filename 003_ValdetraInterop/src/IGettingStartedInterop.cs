/*
 * COM contract for the startup wizard and for opening a project's PDF. GettingStartedInterop
 * implements it, and callers reach it through IValdetraInteropService.GetGettingStarted.
 */
using System;
using System.Runtime.InteropServices;
using Valdetra.GettingStarted.Data;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("7939B779-7555-41B9-8FC3-EF72EA63E90F")]
    public interface IGettingStartedInterop
    {
        /// <summary>
        /// Method to display a winzard to select project to open on startup
        /// </summary>
        IWizardResultInterop DisplayGettingStartedWinzardDlg(int hWnd, WizardModuleInterop module, bool displayAgain);
        void OpenPdfForFile(string projectPath);
    }
}
