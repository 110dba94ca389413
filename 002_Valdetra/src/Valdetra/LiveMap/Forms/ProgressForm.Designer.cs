namespace Valdetra.LiveMap.Forms
{
    partial class ProgressForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.ProgressBarDownload = new System.Windows.Forms.ProgressBar();
            this.DownloadPercentLabel = new System.Windows.Forms.Label();
            this.LabelStitching = new System.Windows.Forms.Label();
            this.StitchProgressLabel = new System.Windows.Forms.Label();
            this.ProgressBarStitching = new System.Windows.Forms.ProgressBar();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ProgressBarDownload
            // 
            this.ProgressBarDownload.Location = new System.Drawing.Point(12, 30);
            this.ProgressBarDownload.Maximum = 20;
            this.ProgressBarDownload.Name = "ProgressBarDownload";
            this.ProgressBarDownload.Size = new System.Drawing.Size(519, 23);
            this.ProgressBarDownload.Step = 1;
            this.ProgressBarDownload.TabIndex = 0;
            // 
            // DownloadPercentLabel
            // 
            this.DownloadPercentLabel.AutoSize = true;
            this.DownloadPercentLabel.Location = new System.Drawing.Point(18, 11);
            this.DownloadPercentLabel.Name = "DownloadPercentLabel";
            this.DownloadPercentLabel.Size = new System.Drawing.Size(21, 13);
            this.DownloadPercentLabel.TabIndex = 1;
            this.DownloadPercentLabel.Text = "0%";
            // 
            // LabelStitching
            // 
            this.LabelStitching.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelStitching.AutoSize = true;
            this.LabelStitching.Location = new System.Drawing.Point(373, 62);
            this.LabelStitching.Name = "LabelStitching";
            this.LabelStitching.Size = new System.Drawing.Size(126, 13);
            this.LabelStitching.TabIndex = 2;
            this.LabelStitching.Text = "Stitching images together";
            this.LabelStitching.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // StitchProgressLabel
            // 
            this.StitchProgressLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.StitchProgressLabel.AutoSize = true;
            this.StitchProgressLabel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.StitchProgressLabel.Location = new System.Drawing.Point(505, 115);
            this.StitchProgressLabel.Name = "StitchProgressLabel";
            this.StitchProgressLabel.Size = new System.Drawing.Size(21, 13);
            this.StitchProgressLabel.TabIndex = 3;
            this.StitchProgressLabel.Text = "0%";
            this.StitchProgressLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // ProgressBarStitching
            // 
            this.ProgressBarStitching.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ProgressBarStitching.Location = new System.Drawing.Point(12, 81);
            this.ProgressBarStitching.Maximum = 20;
            this.ProgressBarStitching.Name = "ProgressBarStitching";
            this.ProgressBarStitching.Size = new System.Drawing.Size(519, 23);
            this.ProgressBarStitching.Step = 1;
            this.ProgressBarStitching.TabIndex = 4;
            // 
            // CancelBtn
            // 
            this.CancelBtn.Location = new System.Drawing.Point(235, 114);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 5;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(542, 148);
            this.ControlBox = false;
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.ProgressBarStitching);
            this.Controls.Add(this.StitchProgressLabel);
            this.Controls.Add(this.LabelStitching);
            this.Controls.Add(this.DownloadPercentLabel);
            this.Controls.Add(this.ProgressBarDownload);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Progress Report";
            this.TopMost = true;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ProgressForm_FormClosed);
            this.Load += new System.EventHandler(this.ProgressForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ProgressBar ProgressBarDownload;
        private System.Windows.Forms.Label DownloadPercentLabel;
        private System.Windows.Forms.Label LabelStitching;
        private System.Windows.Forms.Label StitchProgressLabel;
        private System.Windows.Forms.ProgressBar ProgressBarStitching;
        private System.Windows.Forms.Button CancelBtn;
    }
}
