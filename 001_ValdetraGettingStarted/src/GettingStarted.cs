/*
 * Shows the start-up wizard as a modal dialog owned by a native window handle and returns the
 * user's choice, and opens a PDF that shares a project file's base name. Failures stay inside
 * these methods: a wizard error shows a message box and returns a default result, and any PDF
 * error is ignored.
 */
using Valdetra.Common.Properties;
using Valdetra.GettingStarted.Abstract;
using Valdetra.GettingStarted.Data;
using Valdetra.GettingStarted.Views;
using System;
using System.IO;
using System.Windows;

namespace Valdetra.GettingStarted
{
    class GettingStarted : IGettingStarted
    {
        public IWizardResult DisplayGettingStartedWinzardDlg(int hWnd, WizardModule module, bool displayAgain)
        {
            try
            {
                GettingStartedWizardView dlg = new GettingStartedWizardView(module, displayAgain);

                Helpers.WindowInteropHelperEx.DisplayDialog(hWnd, dlg);

                return dlg.WizardResult;
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.GettingStartedWizardError + ": " + ex.Message, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);

                // A new result holds NoAction, empty Options and a false DisplayAgain, so the
                // caller takes no action.
                return new WizardResult();
            }
        }

        #region IGettingStarted
        public void OpenPdfForFile(string projectPath)
        {
            try
            {
                // Example: a project at folder\Road.prj leads to a search for folder\Road.pdf.
                string filename = Path.GetFileNameWithoutExtension(projectPath) + ".pdf";
                string folder = Path.GetDirectoryName(projectPath);

                if (!string.IsNullOrEmpty(folder))
                {
                    string pdfFile = Path.Combine(folder, filename);

                    if (File.Exists(pdfFile))
                        System.Diagnostics.Process.Start(pdfFile);
                }
            }
            catch { }
        }
        #endregion
    }
}
