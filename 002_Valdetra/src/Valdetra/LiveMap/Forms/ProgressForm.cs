/*
 * Shows download and stitching progress as two 0–100 bars with percentage labels, and lets the
 * user cancel through a CancellationTokenSource that the caller supplies. The caller pushes
 * percentages into the two update methods. The first nonzero value enables the cancel button, and
 * a click disables it before signalling the token. The form disposes itself once it is closed.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Valdetra.Common.Properties;

namespace Valdetra.LiveMap.Forms
{
    /// <summary>
    /// Simple form showing two progress bars. One is the over-all download progress.
    /// The other is for showing the progress of stitching the downloaded images.
    /// </summary>
    public partial class ProgressForm : Form
    {
        /// <summary>
        /// Owned by the caller; this form only calls Cancel on it and never disposes it.
        /// </summary>
        private CancellationTokenSource oSource; // used for cancellation

        /// <summary>
        /// Allows external entities to access the progress bar.
        /// </summary>
        public ProgressBar oProgressBar { get { return ProgressBarDownload; } }

        /// <summary>
        /// Updates the progress bar responsible for stitching the downloaded image.
        /// </summary>
        /// <param name="percent">Percentage of the task that has been completed.</param>
        public void UpdateStitchProgress(int percent)
        {
            // provice some visual feedback
            this.StitchProgressLabel.Text = String.Format("{0}%", percent);

            // also update the progress bar
            this.ProgressBarStitching.Value = percent;

            // A value of 0 leaves the button as it is, so cancelling stays unavailable until some
            // work reports real progress.
            if (percent > 0 && !CancelBtn.Enabled) { CancelBtn.Enabled = true; }
        }

        /// <summary>
        /// Updates the progress bar responsible for downloading the tiles.
        /// </summary>
        /// <param name="percent">Percentage of the task that has been completed.</param>
        public void UpdateDownloadProgress(int percent)
        {
            // update the progress bar
            ProgressBarDownload.Value = percent;

            // provide some visual feedback
            DownloadPercentLabel.Text = String.Format("{0}%", percent);

            if (percent > 0 && !CancelBtn.Enabled) { CancelBtn.Enabled = true; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProgressForm(CancellationTokenSource _source)
        {
            InitializeComponent();
            this.Text = Resources.ProgressForm_Title;
            this.LabelStitching.Text = Resources.ProgressForm_labelStitchingText;
            this.oSource = _source;
            CancelBtn.Enabled = false;
        }

        /// <summary>
        /// Before this form is shown, we'll set up the progress bar properties and
        /// center this control to the parent one.
        /// </summary>
        private void ProgressForm_Load(object sender, EventArgs e)
        {
            // first, setup the progress bar
            ProgressBarDownload.Visible = true;
            // The designer sets Maximum to 20, and ProgressBar.Value throws outside
            // Minimum..Maximum. Widening the range to 100 here must happen before any percentage
            // above 20 arrives.
            ProgressBarDownload.Minimum = 0;
            ProgressBarDownload.Maximum = 100;

            ProgressBarStitching.Visible = true;
            ProgressBarStitching.Minimum = 0;
            ProgressBarStitching.Maximum = 100;

            // initializethe progress bars
            UpdateDownloadProgress(0);
            // Both calls pass 0, so the cancel button stays disabled as the constructor left it.
            UpdateStitchProgress(0);

            // center this progress bar to the parent
            this.CenterToParent();
        }

        private void ProgressForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the form's resources as soon as it closes, so an instance cannot be shown
            // again.
            this.Dispose();
        }

        private void CancelBtn_Click(object sender, EventArgs e)
        {
            if (CancelBtn.Enabled)
            {
                // Disabling first ignores repeated clicks until a later progress update with a
                // nonzero value enables the button again.
                CancelBtn.Enabled = false;
                oSource.Cancel();
            }
        }
    }
}
