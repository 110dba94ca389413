namespace Valdetra.LiveMap
{
    partial class GMapForm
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
            this.MapControl = new GMap.NET.WindowsForms.GMapControl();
            this.LabelStatus = new System.Windows.Forms.Label();
            this.CropCheckBox = new System.Windows.Forms.CheckBox();
            this.EditMapProvidersBtn = new System.Windows.Forms.Button();
            this.HighResSaveBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // MapControl
            // 
            this.MapControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.MapControl.Location = new System.Drawing.Point(0, 0);
            this.MapControl.Name = "MapControl";
            this.MapControl.Size = new System.Drawing.Size(800, 560);
            this.MapControl.TabIndex = 0;
            this.MapControl.Paint += new System.Windows.Forms.PaintEventHandler(this.MapControl_Paint);
            this.MapControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MapControl_MouseDown);
            this.MapControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MapControl_MouseMove);
            // 
            // LabelStatus
            // 
            this.LabelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelStatus.Location = new System.Drawing.Point(8, 566);
            this.LabelStatus.Name = "LabelStatus";
            this.LabelStatus.Size = new System.Drawing.Size(330, 28);
            this.LabelStatus.TabIndex = 1;
            // 
            // CropCheckBox
            // 
            this.CropCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CropCheckBox.Location = new System.Drawing.Point(344, 568);
            this.CropCheckBox.Name = "CropCheckBox";
            this.CropCheckBox.Size = new System.Drawing.Size(130, 24);
            this.CropCheckBox.TabIndex = 2;
            this.CropCheckBox.CheckedChanged += new System.EventHandler(this.CropCheckBox_CheckedChanged);
            // 
            // EditMapProvidersBtn
            // 
            this.EditMapProvidersBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.EditMapProvidersBtn.Location = new System.Drawing.Point(480, 567);
            this.EditMapProvidersBtn.Name = "EditMapProvidersBtn";
            this.EditMapProvidersBtn.Size = new System.Drawing.Size(90, 26);
            this.EditMapProvidersBtn.TabIndex = 3;
            this.EditMapProvidersBtn.Click += new System.EventHandler(this.EditMapProvidersBtn_Click);
            // 
            // HighResSaveBtn
            // 
            this.HighResSaveBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.HighResSaveBtn.Location = new System.Drawing.Point(576, 567);
            this.HighResSaveBtn.Name = "HighResSaveBtn";
            this.HighResSaveBtn.Size = new System.Drawing.Size(120, 26);
            this.HighResSaveBtn.TabIndex = 4;
            this.HighResSaveBtn.Click += new System.EventHandler(this.HighResSaveBtn_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(702, 567);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(90, 26);
            this.CancelBtn.TabIndex = 5;
            // 
            // GMapForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(800, 600);
            this.Controls.Add(this.MapControl);
            this.Controls.Add(this.LabelStatus);
            this.Controls.Add(this.CropCheckBox);
            this.Controls.Add(this.EditMapProvidersBtn);
            this.Controls.Add(this.HighResSaveBtn);
            this.Controls.Add(this.CancelBtn);
            this.Name = "GMapForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.GMapForm_Load);
            this.ResumeLayout(false);
        }

        #endregion

        private GMap.NET.WindowsForms.GMapControl MapControl;
        private System.Windows.Forms.Label LabelStatus;
        private System.Windows.Forms.CheckBox CropCheckBox;
        private System.Windows.Forms.Button EditMapProvidersBtn;
        private System.Windows.Forms.Button HighResSaveBtn;
        private System.Windows.Forms.Button CancelBtn;
    }
}
