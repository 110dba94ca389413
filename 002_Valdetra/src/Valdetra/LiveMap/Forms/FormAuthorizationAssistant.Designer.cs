namespace Valdetra.LiveMap.Forms
{
    partial class FormAuthorizationAssistant
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ButtonCancel = new System.Windows.Forms.Button();
            this.ButtonOK = new System.Windows.Forms.Button();
            this.TextBoxUrl = new System.Windows.Forms.TextBox();
            this.TextBoxUserParam = new System.Windows.Forms.TextBox();
            this.ListBoxRequestMethod = new System.Windows.Forms.ListBox();
            this.TextBoxRequestContentType = new System.Windows.Forms.TextBox();
            this.LabelTextBoxContentType = new System.Windows.Forms.Label();
            this.LabelListBoxRequestMethod = new System.Windows.Forms.Label();
            this.LabelTextBoxUserParams = new System.Windows.Forms.Label();
            this.LabelRequestUrl = new System.Windows.Forms.Label();
            this.LabelUserKeyWord = new System.Windows.Forms.Label();
            this.TextBoxUserKeyWord = new System.Windows.Forms.TextBox();
            this.ToolTipAuthAssist = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // ButtonCancel
            // 
            this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonCancel.Location = new System.Drawing.Point(356, 187);
            this.ButtonCancel.Name = "ButtonCancel";
            this.ButtonCancel.Size = new System.Drawing.Size(75, 23);
            this.ButtonCancel.TabIndex = 0;
            this.ButtonCancel.TabStop = false;
            this.ButtonCancel.Text = "cancel";
            this.ButtonCancel.UseVisualStyleBackColor = true;
            this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // ButtonOK
            // 
            this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonOK.Location = new System.Drawing.Point(275, 187);
            this.ButtonOK.Name = "ButtonOK";
            this.ButtonOK.Size = new System.Drawing.Size(75, 23);
            this.ButtonOK.TabIndex = 1;
            this.ButtonOK.TabStop = false;
            this.ButtonOK.Text = "ok";
            this.ButtonOK.UseVisualStyleBackColor = true;
            this.ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // TextBoxUrl
            // 
            this.TextBoxUrl.Location = new System.Drawing.Point(5, 21);
            this.TextBoxUrl.Name = "TextBoxUrl";
            this.TextBoxUrl.Size = new System.Drawing.Size(426, 20);
            this.TextBoxUrl.TabIndex = 2;
            // 
            // TextBoxUserParam
            // 
            this.TextBoxUserParam.Location = new System.Drawing.Point(5, 110);
            this.TextBoxUserParam.Multiline = true;
            this.TextBoxUserParam.Name = "TextBoxUserParam";
            this.TextBoxUserParam.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TextBoxUserParam.Size = new System.Drawing.Size(342, 74);
            this.TextBoxUserParam.TabIndex = 3;
            // 
            // ListBoxRequestMethod
            // 
            this.ListBoxRequestMethod.FormattingEnabled = true;
            this.ListBoxRequestMethod.Location = new System.Drawing.Point(356, 63);
            this.ListBoxRequestMethod.Name = "ListBoxRequestMethod";
            this.ListBoxRequestMethod.ScrollAlwaysVisible = true;
            this.ListBoxRequestMethod.Size = new System.Drawing.Size(75, 82);
            this.ListBoxRequestMethod.TabIndex = 4;
            // 
            // TextBoxRequestContentType
            // 
            this.TextBoxRequestContentType.Location = new System.Drawing.Point(5, 64);
            this.TextBoxRequestContentType.Name = "TextBoxRequestContentType";
            this.TextBoxRequestContentType.Size = new System.Drawing.Size(342, 20);
            this.TextBoxRequestContentType.TabIndex = 5;
            // 
            // LabelTextBoxContentType
            // 
            this.LabelTextBoxContentType.AutoSize = true;
            this.LabelTextBoxContentType.Location = new System.Drawing.Point(2, 46);
            this.LabelTextBoxContentType.Name = "LabelTextBoxContentType";
            this.LabelTextBoxContentType.Size = new System.Drawing.Size(35, 13);
            this.LabelTextBoxContentType.TabIndex = 6;
            this.LabelTextBoxContentType.Text = "label1";
            // 
            // LabelListBoxRequestMethod
            // 
            this.LabelListBoxRequestMethod.AutoSize = true;
            this.LabelListBoxRequestMethod.Location = new System.Drawing.Point(356, 46);
            this.LabelListBoxRequestMethod.Name = "LabelListBoxRequestMethod";
            this.LabelListBoxRequestMethod.Size = new System.Drawing.Size(35, 13);
            this.LabelListBoxRequestMethod.TabIndex = 7;
            this.LabelListBoxRequestMethod.Text = "label2";
            // 
            // LabelTextBoxUserParams
            // 
            this.LabelTextBoxUserParams.AutoSize = true;
            this.LabelTextBoxUserParams.Location = new System.Drawing.Point(2, 92);
            this.LabelTextBoxUserParams.Name = "LabelTextBoxUserParams";
            this.LabelTextBoxUserParams.Size = new System.Drawing.Size(35, 13);
            this.LabelTextBoxUserParams.TabIndex = 8;
            this.LabelTextBoxUserParams.Text = "label3";
            // 
            // LabelRequestUrl
            // 
            this.LabelRequestUrl.AutoSize = true;
            this.LabelRequestUrl.Location = new System.Drawing.Point(2, 2);
            this.LabelRequestUrl.Name = "LabelRequestUrl";
            this.LabelRequestUrl.Size = new System.Drawing.Size(35, 13);
            this.LabelRequestUrl.TabIndex = 9;
            this.LabelRequestUrl.Text = "label0";
            // 
            // LabelUserKeyWord
            // 
            this.LabelUserKeyWord.AutoSize = true;
            this.LabelUserKeyWord.Location = new System.Drawing.Point(356, 147);
            this.LabelUserKeyWord.Name = "LabelUserKeyWord";
            this.LabelUserKeyWord.Size = new System.Drawing.Size(35, 13);
            this.LabelUserKeyWord.TabIndex = 11;
            this.LabelUserKeyWord.Text = "label4";
            // 
            // TextBoxUserKeyWord
            // 
            this.TextBoxUserKeyWord.Location = new System.Drawing.Point(356, 163);
            this.TextBoxUserKeyWord.Name = "TextBoxUserKeyWord";
            this.TextBoxUserKeyWord.Size = new System.Drawing.Size(75, 20);
            this.TextBoxUserKeyWord.TabIndex = 12;
            // 
            // ToolTipAuthAssist
            // 
            this.ToolTipAuthAssist.AutoPopDelay = 5000;
            this.ToolTipAuthAssist.InitialDelay = 300;
            this.ToolTipAuthAssist.ReshowDelay = 100;
            // 
            // FormAuthorizationAssistant
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(437, 213);
            this.Controls.Add(this.TextBoxUserKeyWord);
            this.Controls.Add(this.LabelUserKeyWord);
            this.Controls.Add(this.LabelRequestUrl);
            this.Controls.Add(this.LabelTextBoxUserParams);
            this.Controls.Add(this.LabelListBoxRequestMethod);
            this.Controls.Add(this.LabelTextBoxContentType);
            this.Controls.Add(this.TextBoxRequestContentType);
            this.Controls.Add(this.ListBoxRequestMethod);
            this.Controls.Add(this.TextBoxUserParam);
            this.Controls.Add(this.TextBoxUrl);
            this.Controls.Add(this.ButtonOK);
            this.Controls.Add(this.ButtonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAuthorizationAssistant";
            this.Text = "AuthorizationAssistant";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAuthorizationAssistant_FormClosing);
            this.Load += new System.EventHandler(this.FormAuthorizationAssistant_Load);
            this.Shown += new System.EventHandler(this.FormAuthorizationAssistant_Shown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormAuthorizationAssistant_KeyPress);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button ButtonCancel;
        private System.Windows.Forms.Button ButtonOK;
        private System.Windows.Forms.TextBox TextBoxUrl;
        private System.Windows.Forms.TextBox TextBoxUserParam;
        private System.Windows.Forms.ListBox ListBoxRequestMethod;
        private System.Windows.Forms.TextBox TextBoxRequestContentType;
        private System.Windows.Forms.Label LabelTextBoxContentType;
        private System.Windows.Forms.Label LabelListBoxRequestMethod;
        private System.Windows.Forms.Label LabelTextBoxUserParams;
        private System.Windows.Forms.Label LabelRequestUrl;
        private System.Windows.Forms.Label LabelUserKeyWord;
        private System.Windows.Forms.TextBox TextBoxUserKeyWord;
        private System.Windows.Forms.ToolTip ToolTipAuthAssist;
    }
}
