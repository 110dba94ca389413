namespace Valdetra.LiveMap.Forms
{
    partial class MapProviderEditForm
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ButtonAccept = new System.Windows.Forms.Button();
            this.ListBoxMapProviders = new System.Windows.Forms.ListBox();
            this.LabelMapProviders = new System.Windows.Forms.Label();
            this.TextBoxProviderKey = new System.Windows.Forms.TextBox();
            this.LabelCurrentlMapProviderKey = new System.Windows.Forms.Label();
            this.LabelMapProviderActivationComment = new System.Windows.Forms.Label();
            this.TextBoxActivationComment = new System.Windows.Forms.TextBox();
            this.ToolTipMPEdit = new System.Windows.Forms.ToolTip(this.components);
            this.ButtonAuthorizationAssist = new System.Windows.Forms.Button();
            this.TextBoxRight = new System.Windows.Forms.TextBox();
            this.TextBoxBottom = new System.Windows.Forms.TextBox();
            this.TextBoxLeft = new System.Windows.Forms.TextBox();
            this.TextBoxTop = new System.Windows.Forms.TextBox();
            this.TextBoxCustomName = new System.Windows.Forms.TextBox();
            this.TextBoxCustomUrl = new System.Windows.Forms.TextBox();
            this.LabelCustomName = new System.Windows.Forms.Label();
            this.LabelCustomUrl = new System.Windows.Forms.Label();
            this.GroupBoxArea = new System.Windows.Forms.GroupBox();
            this.LabelLngMin = new System.Windows.Forms.Label();
            this.LabelLatMin = new System.Windows.Forms.Label();
            this.LabelLngMax = new System.Windows.Forms.Label();
            this.LabelLatMax = new System.Windows.Forms.Label();
            this.CheckBoxUserDefinedBounds = new System.Windows.Forms.CheckBox();
            this.GroupBoxArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(467, 264);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.ButtonCancel.TabIndex = 0;
            this.ButtonCancel.Text = "cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            this.ButtonCancel.MouseEnter += new System.EventHandler(this.OnMouseEnter);
            this.ButtonCancel.MouseLeave += new System.EventHandler(this.OnMouseLeave);
            // 
            // ButtonAccept
            // 
            this.ButtonAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonAccept.Location = new System.Drawing.Point(389, 264);
            this.ButtonAccept.Name = "ButtonAccept";
            this.ButtonAccept.Size = new System.Drawing.Size(75, 23);
            this.ButtonAccept.TabIndex = 1;
            this.ButtonAccept.Text = "ok";
            this.ButtonAccept.UseMnemonic = false;
            this.ButtonAccept.UseVisualStyleBackColor = true;
            this.ButtonAccept.Click += new System.EventHandler(this.ButtonAccept1_Click);
            this.ButtonAccept.MouseEnter += new System.EventHandler(this.OnMouseEnter);
            this.ButtonAccept.MouseLeave += new System.EventHandler(this.OnMouseLeave);
            // 
            // ListBoxMapProviders
            // 
            this.ListBoxMapProviders.FormattingEnabled = true;
            this.ListBoxMapProviders.Location = new System.Drawing.Point(10, 22);
            this.ListBoxMapProviders.Name = "ListBoxMapProviders";
            this.ListBoxMapProviders.Size = new System.Drawing.Size(99, 147);
            this.ListBoxMapProviders.TabIndex = 5;
            this.ListBoxMapProviders.SelectedIndexChanged += new System.EventHandler(this.ListBoxMapProviders_SelectedIndexChanged);
            // 
            // LabelMapProviders
            // 
            this.LabelMapProviders.AutoSize = true;
            this.LabelMapProviders.Location = new System.Drawing.Point(9, 3);
            this.LabelMapProviders.Name = "LabelMapProviders";
            this.LabelMapProviders.Size = new System.Drawing.Size(50, 13);
            this.LabelMapProviders.TabIndex = 6;
            this.LabelMapProviders.Text = "providers";
            // 
            // TextBoxProviderKey
            // 
            this.TextBoxProviderKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TextBoxProviderKey.Location = new System.Drawing.Point(117, 22);
            this.TextBoxProviderKey.MaxLength = 125;
            this.TextBoxProviderKey.Name = "TextBoxProviderKey";
            this.TextBoxProviderKey.Size = new System.Drawing.Size(425, 20);
            this.TextBoxProviderKey.TabIndex = 7;
            this.TextBoxProviderKey.WordWrap = false;
            this.TextBoxProviderKey.TextChanged += new System.EventHandler(this.TextBoxCurrentProviderKey_TextChanged);
            this.TextBoxProviderKey.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextBoxCurrentProviderKey_KeyUp);
            // 
            // LabelCurrentlMapProviderKey
            // 
            this.LabelCurrentlMapProviderKey.AutoSize = true;
            this.LabelCurrentlMapProviderKey.Location = new System.Drawing.Point(117, 5);
            this.LabelCurrentlMapProviderKey.Name = "LabelCurrentlMapProviderKey";
            this.LabelCurrentlMapProviderKey.Size = new System.Drawing.Size(35, 13);
            this.LabelCurrentlMapProviderKey.TabIndex = 8;
            this.LabelCurrentlMapProviderKey.Text = "label0";
            // 
            // LabelMapProviderActivationComment
            // 
            this.LabelMapProviderActivationComment.AutoSize = true;
            this.LabelMapProviderActivationComment.Location = new System.Drawing.Point(117, 45);
            this.LabelMapProviderActivationComment.Name = "LabelMapProviderActivationComment";
            this.LabelMapProviderActivationComment.Size = new System.Drawing.Size(35, 13);
            this.LabelMapProviderActivationComment.TabIndex = 9;
            this.LabelMapProviderActivationComment.Text = "label1";
            // 
            // TextBoxActivationComment
            // 
            this.TextBoxActivationComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TextBoxActivationComment.Location = new System.Drawing.Point(117, 60);
            this.TextBoxActivationComment.MaxLength = 100;
            this.TextBoxActivationComment.Name = "TextBoxActivationComment";
            this.TextBoxActivationComment.ReadOnly = true;
            this.TextBoxActivationComment.Size = new System.Drawing.Size(425, 20);
            this.TextBoxActivationComment.TabIndex = 10;
            this.TextBoxActivationComment.WordWrap = false;
            // 
            // ToolTipMPEdit
            // 
            this.ToolTipMPEdit.ShowAlways = true;
            // 
            // ButtonAuthorizationAssist
            // 
            this.ButtonAuthorizationAssist.Location = new System.Drawing.Point(518, 139);
            this.ButtonAuthorizationAssist.Name = "ButtonAuthorizationAssist";
            this.ButtonAuthorizationAssist.Size = new System.Drawing.Size(24, 23);
            this.ButtonAuthorizationAssist.TabIndex = 16;
            this.ButtonAuthorizationAssist.Text = "+";
            this.ToolTipMPEdit.SetToolTip(this.ButtonAuthorizationAssist, "Authorization Assistant");
            this.ButtonAuthorizationAssist.UseVisualStyleBackColor = true;
            this.ButtonAuthorizationAssist.Click += new System.EventHandler(this.ButtonAuthorizationAssist_Click);
            // 
            // TextBoxRight
            // 
            this.TextBoxRight.Location = new System.Drawing.Point(315, 49);
            this.TextBoxRight.Name = "TextBoxRight";
            this.TextBoxRight.Size = new System.Drawing.Size(100, 20);
            this.TextBoxRight.TabIndex = 6;
            this.ToolTipMPEdit.SetToolTip(this.TextBoxRight, "-180 ... 180");
            // 
            // TextBoxBottom
            // 
            this.TextBoxBottom.Location = new System.Drawing.Point(315, 18);
            this.TextBoxBottom.Name = "TextBoxBottom";
            this.TextBoxBottom.Size = new System.Drawing.Size(100, 20);
            this.TextBoxBottom.TabIndex = 4;
            this.ToolTipMPEdit.SetToolTip(this.TextBoxBottom, "-90 ... 90");
            // 
            // TextBoxLeft
            // 
            this.TextBoxLeft.Location = new System.Drawing.Point(92, 49);
            this.TextBoxLeft.Name = "TextBoxLeft";
            this.TextBoxLeft.Size = new System.Drawing.Size(100, 20);
            this.TextBoxLeft.TabIndex = 2;
            this.ToolTipMPEdit.SetToolTip(this.TextBoxLeft, "-180 ... 180");
            // 
            // TextBoxTop
            // 
            this.TextBoxTop.Location = new System.Drawing.Point(92, 20);
            this.TextBoxTop.Name = "TextBoxTop";
            this.TextBoxTop.Size = new System.Drawing.Size(100, 20);
            this.TextBoxTop.TabIndex = 0;
            this.ToolTipMPEdit.SetToolTip(this.TextBoxTop, "-90 ... 90");
            // 
            // TextBoxCustomName
            // 
            this.TextBoxCustomName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TextBoxCustomName.Enabled = false;
            this.TextBoxCustomName.Location = new System.Drawing.Point(117, 100);
            this.TextBoxCustomName.MaxLength = 64;
            this.TextBoxCustomName.Name = "TextBoxCustomName";
            this.TextBoxCustomName.Size = new System.Drawing.Size(425, 20);
            this.TextBoxCustomName.TabIndex = 12;
            this.TextBoxCustomName.WordWrap = false;
            this.TextBoxCustomName.TextChanged += new System.EventHandler(this.TextBoxCustomName_TextChanged);
            this.TextBoxCustomName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxCurrentProviderName_KeyDown);
            // 
            // TextBoxCustomUrl
            // 
            this.TextBoxCustomUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.TextBoxCustomUrl.Enabled = false;
            this.TextBoxCustomUrl.Location = new System.Drawing.Point(117, 141);
            this.TextBoxCustomUrl.MaxLength = 256;
            this.TextBoxCustomUrl.Name = "TextBoxCustomUrl";
            this.TextBoxCustomUrl.Size = new System.Drawing.Size(398, 20);
            this.TextBoxCustomUrl.TabIndex = 13;
            this.TextBoxCustomUrl.WordWrap = false;
            this.TextBoxCustomUrl.TextChanged += new System.EventHandler(this.TextBoxCustomUrl_TextChanged);
            this.TextBoxCustomUrl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxCurrentProviderUrl_KeyDown);
            // 
            // LabelCustomName
            // 
            this.LabelCustomName.AutoSize = true;
            this.LabelCustomName.Location = new System.Drawing.Point(117, 83);
            this.LabelCustomName.Name = "LabelCustomName";
            this.LabelCustomName.Size = new System.Drawing.Size(35, 13);
            this.LabelCustomName.TabIndex = 14;
            this.LabelCustomName.Text = "label2";
            // 
            // LabelCustomUrl
            // 
            this.LabelCustomUrl.AutoSize = true;
            this.LabelCustomUrl.Location = new System.Drawing.Point(116, 124);
            this.LabelCustomUrl.Name = "LabelCustomUrl";
            this.LabelCustomUrl.Size = new System.Drawing.Size(35, 13);
            this.LabelCustomUrl.TabIndex = 15;
            this.LabelCustomUrl.Text = "label3";
            // 
            // GroupBoxArea
            // 
            this.GroupBoxArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.GroupBoxArea.Controls.Add(this.LabelLngMin);
            this.GroupBoxArea.Controls.Add(this.TextBoxRight);
            this.GroupBoxArea.Controls.Add(this.LabelLatMin);
            this.GroupBoxArea.Controls.Add(this.TextBoxBottom);
            this.GroupBoxArea.Controls.Add(this.LabelLngMax);
            this.GroupBoxArea.Controls.Add(this.TextBoxLeft);
            this.GroupBoxArea.Controls.Add(this.LabelLatMax);
            this.GroupBoxArea.Controls.Add(this.TextBoxTop);
            this.GroupBoxArea.Location = new System.Drawing.Point(117, 180);
            this.GroupBoxArea.Name = "GroupBoxArea";
            this.GroupBoxArea.Size = new System.Drawing.Size(425, 78);
            this.GroupBoxArea.TabIndex = 17;
            this.GroupBoxArea.TabStop = false;
            // 
            // LabelLngMin
            // 
            this.LabelLngMin.AutoSize = true;
            this.LabelLngMin.Location = new System.Drawing.Point(31, 52);
            this.LabelLngMin.Name = "LabelLngMin";
            this.LabelLngMin.Size = new System.Drawing.Size(47, 13);
            this.LabelLngMin.TabIndex = 7;
            this.LabelLngMin.Text = "labelLeft";
            // 
            // LabelLatMin
            // 
            this.LabelLatMin.AutoSize = true;
            this.LabelLatMin.Location = new System.Drawing.Point(250, 22);
            this.LabelLatMin.Name = "LabelLatMin";
            this.LabelLatMin.Size = new System.Drawing.Size(62, 13);
            this.LabelLatMin.TabIndex = 5;
            this.LabelLatMin.Text = "labelBottom";
            // 
            // LabelLngMax
            // 
            this.LabelLngMax.AutoSize = true;
            this.LabelLngMax.Location = new System.Drawing.Point(250, 52);
            this.LabelLngMax.Name = "LabelLngMax";
            this.LabelLngMax.Size = new System.Drawing.Size(54, 13);
            this.LabelLngMax.TabIndex = 3;
            this.LabelLngMax.Text = "labelRight";
            // 
            // LabelLatMax
            // 
            this.LabelLatMax.AutoSize = true;
            this.LabelLatMax.Location = new System.Drawing.Point(31, 22);
            this.LabelLatMax.Name = "LabelLatMax";
            this.LabelLatMax.Size = new System.Drawing.Size(48, 13);
            this.LabelLatMax.TabIndex = 1;
            this.LabelLatMax.Text = "labelTop";
            // 
            // CheckBoxUserDefinedBounds
            // 
            this.CheckBoxUserDefinedBounds.AutoSize = true;
            this.CheckBoxUserDefinedBounds.Location = new System.Drawing.Point(117, 168);
            this.CheckBoxUserDefinedBounds.Name = "CheckBoxUserDefinedBounds";
            this.CheckBoxUserDefinedBounds.Size = new System.Drawing.Size(79, 17);
            this.CheckBoxUserDefinedBounds.TabIndex = 18;
            this.CheckBoxUserDefinedBounds.Text = "checkbox1";
            this.CheckBoxUserDefinedBounds.UseVisualStyleBackColor = true;
            this.CheckBoxUserDefinedBounds.CheckedChanged += new System.EventHandler(this.CheckBoxUserDefinedBounds_CheckedChanged);
            // 
            // MapProviderEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(550, 292);
            this.Controls.Add(this.CheckBoxUserDefinedBounds);
            this.Controls.Add(this.GroupBoxArea);
            this.Controls.Add(this.ButtonAuthorizationAssist);
            this.Controls.Add(this.LabelCustomUrl);
            this.Controls.Add(this.LabelCustomName);
            this.Controls.Add(this.TextBoxCustomUrl);
            this.Controls.Add(this.TextBoxCustomName);
            this.Controls.Add(this.TextBoxActivationComment);
            this.Controls.Add(this.LabelMapProviderActivationComment);
            this.Controls.Add(this.LabelCurrentlMapProviderKey);
            this.Controls.Add(this.TextBoxProviderKey);
            this.Controls.Add(this.LabelMapProviders);
            this.Controls.Add(this.ListBoxMapProviders);
            this.Controls.Add(this.ButtonAccept);
            this.Controls.Add(this.ButtonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MapProviderEditForm";
            this.Load += new System.EventHandler(this.MapProviderEditForm_Load);
            this.GroupBoxArea.ResumeLayout(false);
            this.GroupBoxArea.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.Button ButtonAccept;
        private System.Windows.Forms.ListBox ListBoxMapProviders;
        private System.Windows.Forms.Label LabelMapProviders;
        private System.Windows.Forms.TextBox TextBoxProviderKey;
        private System.Windows.Forms.Label LabelCurrentlMapProviderKey;
        private System.Windows.Forms.Label LabelMapProviderActivationComment;
        private System.Windows.Forms.TextBox TextBoxActivationComment;
        private System.Windows.Forms.ToolTip ToolTipMPEdit;
        private System.Windows.Forms.TextBox TextBoxCustomName;
        private System.Windows.Forms.TextBox TextBoxCustomUrl;
        private System.Windows.Forms.Label LabelCustomName;
        private System.Windows.Forms.Label LabelCustomUrl;
        private System.Windows.Forms.Button ButtonAuthorizationAssist;
        private System.Windows.Forms.GroupBox GroupBoxArea;
        private System.Windows.Forms.Label LabelLatMax;
        private System.Windows.Forms.TextBox TextBoxTop;
        private System.Windows.Forms.Label LabelLngMax;
        private System.Windows.Forms.TextBox TextBoxLeft;
        private System.Windows.Forms.Label LabelLngMin;
        private System.Windows.Forms.TextBox TextBoxRight;
        private System.Windows.Forms.Label LabelLatMin;
        private System.Windows.Forms.TextBox TextBoxBottom;
        private System.Windows.Forms.CheckBox CheckBoxUserDefinedBounds;
    }
}
