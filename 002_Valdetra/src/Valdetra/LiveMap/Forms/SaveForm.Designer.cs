namespace Valdetra.LiveMap.Forms
{
    partial class SaveForm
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
            this.resolutionTrackBar = new System.Windows.Forms.TrackBar();
            this.ResolutionLabel = new System.Windows.Forms.Label();
            this.SaveBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.TileNmbLbl = new System.Windows.Forms.Label();
            this.ImageSizeLbl = new System.Windows.Forms.Label();
            this.TileNmbLblVal = new System.Windows.Forms.Label();
            this.ImageSizeLblVal = new System.Windows.Forms.Label();
            this.StartResolutionLabel = new System.Windows.Forms.Label();
            this.EndResolutionLabel = new System.Windows.Forms.Label();
            this.PixelSizeLbl = new System.Windows.Forms.Label();
            this.pixelsizeValue = new System.Windows.Forms.Label();
            this.NumPointsLblVal = new System.Windows.Forms.Label();
            this.NumPointsLbl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.resolutionTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // resolutionTrackBar
            // 
            this.resolutionTrackBar.LargeChange = 1;
            this.resolutionTrackBar.Location = new System.Drawing.Point(83, 144);
            this.resolutionTrackBar.Name = "resolutionTrackBar";
            this.resolutionTrackBar.Size = new System.Drawing.Size(189, 45);
            this.resolutionTrackBar.TabIndex = 0;
            this.resolutionTrackBar.Scroll += new System.EventHandler(this.ResolutionTrackBar_Scroll);
            // 
            // ResolutionLabel
            // 
            this.ResolutionLabel.AutoSize = true;
            this.ResolutionLabel.Location = new System.Drawing.Point(26, 149);
            this.ResolutionLabel.Name = "ResolutionLabel";
            this.ResolutionLabel.Size = new System.Drawing.Size(57, 13);
            this.ResolutionLabel.TabIndex = 1;
            this.ResolutionLabel.Text = "Resolution";
            // 
            // SaveBtn
            // 
            this.SaveBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.SaveBtn.Location = new System.Drawing.Point(49, 203);
            this.SaveBtn.Name = "SaveBtn";
            this.SaveBtn.Size = new System.Drawing.Size(75, 23);
            this.SaveBtn.TabIndex = 2;
            this.SaveBtn.Text = "Save";
            this.SaveBtn.UseVisualStyleBackColor = true;
            this.SaveBtn.Click += new System.EventHandler(this.SaveBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBtn.Location = new System.Drawing.Point(155, 203);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 3;
            this.CancelBtn.Text = "Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // TileNmbLbl
            // 
            this.TileNmbLbl.AutoSize = true;
            this.TileNmbLbl.Location = new System.Drawing.Point(29, 19);
            this.TileNmbLbl.Name = "TileNmbLbl";
            this.TileNmbLbl.Size = new System.Drawing.Size(84, 13);
            this.TileNmbLbl.TabIndex = 4;
            this.TileNmbLbl.Text = "Number of Tiles:";
            // 
            // ImageSizeLbl
            // 
            this.ImageSizeLbl.AutoSize = true;
            this.ImageSizeLbl.Location = new System.Drawing.Point(29, 46);
            this.ImageSizeLbl.Name = "ImageSizeLbl";
            this.ImageSizeLbl.Size = new System.Drawing.Size(65, 13);
            this.ImageSizeLbl.TabIndex = 5;
            this.ImageSizeLbl.Text = "Image Size: ";
            // 
            // TileNmbLblVal
            // 
            this.TileNmbLblVal.AutoSize = true;
            this.TileNmbLblVal.Location = new System.Drawing.Point(119, 19);
            this.TileNmbLblVal.Name = "TileNmbLblVal";
            this.TileNmbLblVal.Size = new System.Drawing.Size(0, 13);
            this.TileNmbLblVal.TabIndex = 6;
            // 
            // ImageSizeLblVal
            // 
            this.ImageSizeLblVal.AutoSize = true;
            this.ImageSizeLblVal.Location = new System.Drawing.Point(100, 46);
            this.ImageSizeLblVal.Name = "ImageSizeLblVal";
            this.ImageSizeLblVal.Size = new System.Drawing.Size(0, 13);
            this.ImageSizeLblVal.TabIndex = 7;
            // 
            // StartResolutionLabel
            // 
            this.StartResolutionLabel.AutoSize = true;
            this.StartResolutionLabel.Location = new System.Drawing.Point(90, 176);
            this.StartResolutionLabel.Name = "StartResolutionLabel";
            this.StartResolutionLabel.Size = new System.Drawing.Size(0, 13);
            this.StartResolutionLabel.TabIndex = 8;
            // 
            // EndResolutionLabel
            // 
            this.EndResolutionLabel.AutoSize = true;
            this.EndResolutionLabel.Location = new System.Drawing.Point(255, 176);
            this.EndResolutionLabel.Name = "EndResolutionLabel";
            this.EndResolutionLabel.Size = new System.Drawing.Size(0, 13);
            this.EndResolutionLabel.TabIndex = 9;
            // 
            // PixelSizeLbl
            // 
            this.PixelSizeLbl.AutoSize = true;
            this.PixelSizeLbl.Location = new System.Drawing.Point(29, 78);
            this.PixelSizeLbl.Name = "PixelSizeLbl";
            this.PixelSizeLbl.Size = new System.Drawing.Size(55, 13);
            this.PixelSizeLbl.TabIndex = 10;
            this.PixelSizeLbl.Text = "Pixel Size:";
            // 
            // pixelsizeValue
            // 
            this.pixelsizeValue.AutoSize = true;
            this.pixelsizeValue.Location = new System.Drawing.Point(83, 78);
            this.pixelsizeValue.Name = "pixelsizeValue";
            this.pixelsizeValue.Size = new System.Drawing.Size(0, 13);
            this.pixelsizeValue.TabIndex = 11;
            // 
            // NumPointsLblVal
            // 
            this.NumPointsLblVal.AutoSize = true;
            this.NumPointsLblVal.Location = new System.Drawing.Point(133, 110);
            this.NumPointsLblVal.Name = "NumPointsLblVal";
            this.NumPointsLblVal.Size = new System.Drawing.Size(0, 13);
            this.NumPointsLblVal.TabIndex = 13;
            // 
            // NumPointsLbl
            // 
            this.NumPointsLbl.AutoSize = true;
            this.NumPointsLbl.Location = new System.Drawing.Point(29, 110);
            this.NumPointsLbl.Name = "NumPointsLbl";
            this.NumPointsLbl.Size = new System.Drawing.Size(100, 13);
            this.NumPointsLbl.TabIndex = 12;
            this.NumPointsLbl.Text = "Num Points in Area:";
            // 
            // SaveForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 241);
            this.Controls.Add(this.NumPointsLblVal);
            this.Controls.Add(this.NumPointsLbl);
            this.Controls.Add(this.pixelsizeValue);
            this.Controls.Add(this.PixelSizeLbl);
            this.Controls.Add(this.EndResolutionLabel);
            this.Controls.Add(this.StartResolutionLabel);
            this.Controls.Add(this.ImageSizeLblVal);
            this.Controls.Add(this.TileNmbLblVal);
            this.Controls.Add(this.ImageSizeLbl);
            this.Controls.Add(this.TileNmbLbl);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.SaveBtn);
            this.Controls.Add(this.ResolutionLabel);
            this.Controls.Add(this.resolutionTrackBar);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SaveForm";
            this.Load += new System.EventHandler(this.SaveForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.resolutionTrackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TrackBar resolutionTrackBar;
        private System.Windows.Forms.Label ResolutionLabel;
        private System.Windows.Forms.Button SaveBtn;
        private System.Windows.Forms.Button CancelBtn;
        private System.Windows.Forms.Label TileNmbLbl;
        private System.Windows.Forms.Label ImageSizeLbl;
        private System.Windows.Forms.Label TileNmbLblVal;
        private System.Windows.Forms.Label ImageSizeLblVal;
        private System.Windows.Forms.Label StartResolutionLabel;
        private System.Windows.Forms.Label EndResolutionLabel;
        private System.Windows.Forms.Label PixelSizeLbl;
        private System.Windows.Forms.Label pixelsizeValue;
        private System.Windows.Forms.Label NumPointsLblVal;
        private System.Windows.Forms.Label NumPointsLbl;
    }
}
