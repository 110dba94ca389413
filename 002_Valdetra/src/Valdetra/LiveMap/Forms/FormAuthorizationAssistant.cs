/*
 * Collects a request URL, content type, HTTP method and newline-separated name=value lines, then
 * sends them through LiveMapsUtils.MyHttpRequest and keeps any non-empty response as the token.
 * Load fills labels, list items, defaults and tooltips from resources. OK validates the parameters
 * first, then the URL and content type. Only a non-empty response sets the result fields and
 * closes the form. Because ButtonOK carries DialogResult.OK, FormClosing cancels any OK close
 * until m_bInputValidated has been set.
 */
using System;
using System.Windows.Forms;
using Valdetra.Common.Properties;

namespace Valdetra.LiveMap.Forms
{
    public partial class FormAuthorizationAssistant : Form
    {
        /// <summary>
        /// Holds the response body of the last request that returned text. No failed attempt writes
        /// to it.
        /// </summary>
        public string m_sToken;

        /// <summary>
        /// Becomes true only in ButtonOK_Click after a non-empty response. The closing handler
        /// reads it to let an OK result through.
        /// </summary>
        public bool m_bInputValidated;
        /// <summary>
        /// Copied from TextBoxUserKeyWord only on success, so otherwise it keeps whatever value it
        /// already had.
        /// </summary>
        public string m_sKeyWord;

        public FormAuthorizationAssistant()
        {
            InitializeComponent();
            m_bInputValidated = false;
        }

        protected void PopulateFields()
        {
            LabelListBoxRequestMethod.Text = Resources.LiveMaps_AuthorizationAssistLabel_RequestMethod;
            LabelTextBoxUserParams.Text = Resources.LiveMaps_AuthorizationAssistLabel_UserParams;
            LabelTextBoxContentType.Text = Resources.LiveMaps_AuthorizationAssistLabel_ContentType;
            LabelRequestUrl.Text = Resources.LiveMaps_AuthorizationAssistLabel_RequestUrl;

            ListBoxRequestMethod.Items.Add(Resources.LiveMaps_AuthorizationAssistListBox_RequestType_POST);
            ListBoxRequestMethod.Items.Add(Resources.LiveMaps_AuthorizationAssistListBox_RequestType_GET);
            ListBoxRequestMethod.Items.Add(Resources.LiveMaps_AuthorizationAssistListBox_RequestType_DELETE);
            ListBoxRequestMethod.Items.Add(Resources.LiveMaps_AuthorizationAssistListBox_RequestType_PUT);

            // FindStringExact returns -1 when no item matches, which leaves the list with no
            // selection. The lookup uses the same resource string that was added above.
            ListBoxRequestMethod.SelectedIndex = ListBoxRequestMethod.FindStringExact(Valdetra.Common.Properties.Resources.LiveMaps_AuthorizationAssistListBox_RequestType_POST);

            ButtonOK.Text = Valdetra.Common.Properties.Resources.Ok;
            ButtonCancel.Text = Valdetra.Common.Properties.Resources.Cancel;

            this.Text = Valdetra.Common.Properties.Resources.LiveMapsForm_ConfigurableMapProviderEdit_ButtonAuthorizationAssist;

            // set some defaults
            TextBoxRequestContentType.Text = "application/x-www-form-urlencoded";

            LabelUserKeyWord.Text = Resources.LiveMaps_AuthorizationAssistLabel_UserKeyName;
            TextBoxUserKeyWord.Text = Resources.LiveMaps_AuthorizationAssistListBox_UserKeyName_Token;

            ToolTipAuthAssist.SetToolTip(this.TextBoxUrl, Resources.LiveMaps_AuthorizationAssist_ToolTip_Url);
            ToolTipAuthAssist.SetToolTip(this.TextBoxRequestContentType, Resources.LiveMaps_AuthorizationAssist_ToolTip_ContentType);
            ToolTipAuthAssist.SetToolTip(this.TextBoxUserParam, Resources.LiveMaps_AuthorizationAssist_ToolTip_ParameterList);
            ToolTipAuthAssist.SetToolTip(this.ListBoxRequestMethod, Resources.LiveMaps_AuthorizationAssist_ToolTip_RequestMethod);
            ToolTipAuthAssist.SetToolTip(this.TextBoxUserKeyWord, Resources.LiveMaps_AuthorizationAssist_ToolTip_Keyword);
        }


        private void ButtonOK_Click(object sender, EventArgs e)
        {
            string userInputList = TextBoxUserParam.Text;
            string sOutput = string.Empty;

            // The parameters are checked before anything else, and sOutput receives the
            // query-style string that is then sent as the request body.
            if (ParameterInputFormatIsValid(userInputList, ref sOutput))
            {
                if (RequestUrlIsValid() && ContentTypeIsValid())
                {
                    string method = ((string)ListBoxRequestMethod.SelectedItem);
                    string sResult = SendRequest(TextBoxUrl.Text, sOutput, method, TextBoxRequestContentType.Text);
                    // An empty result covers both a WebException and a response whose body is
                    // empty. In either case the dialog stays open so the user can correct the
                    // input.
                    if (sResult.Length == 0)
                    {
                        MessageBox.Show(Valdetra.Common.Properties.Resources.LiveMaps_AuthorizationAssist_RequestFailed, Valdetra.Common.Properties.Resources.LiveMapsForm_ConfigurableMapProviderEdit_ButtonAuthorizationAssist, MessageBoxButtons.OK);
                    }
                    else
                    {
                        m_sKeyWord = TextBoxUserKeyWord.Text;
                        m_bInputValidated = true;
                        // The flag is set before Close so that FormClosing does not cancel this
                        // closure. Where setting the button's OK already ran FormClosing (Mono),
                        // that OK was cancelled, so it is given again.
                        this.DialogResult = DialogResult.OK;
                        this.Close();
                    }
                }
                else
                {
                    MessageBox.Show(Valdetra.Common.Properties.Resources.LiveMaps_AuthorizationAssist_InvalidRequestUrl, Valdetra.Common.Properties.Resources.LiveMapsForm_ConfigurableMapProviderEdit_ButtonAuthorizationAssist, MessageBoxButtons.OK);
                }
            }
            else
            {
                MessageBox.Show(Valdetra.Common.Properties.Resources.LiveMaps_AuthorizationAssist_UserParamListInvalid_part0
                    + System.Environment.NewLine
                    + Valdetra.Common.Properties.Resources.LiveMaps_AuthorizationAssist_UserParamListInvalid_part1
                    + System.Environment.NewLine
                    + Valdetra.Common.Properties.Resources.LiveMaps_AuthorizationAssist_UserParamListInvalid_part2
                    + System.Environment.NewLine
                    + Valdetra.Common.Properties.Resources.LiveMaps_AuthorizationAssist_UserParamListInvalid_part3
                    , Resources.LiveMapsForm_ConfigurableMapProviderEdit_ButtonAuthorizationAssist, MessageBoxButtons.OK);
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private bool ParameterInputFormatIsValid(string sInput, ref string sOutput)
        {
            int Count = 0;
            // Input with no name=value line at all leaves Count at 0, so the method returns false.
            if (!string.IsNullOrWhiteSpace(sInput))
            {
                string outputparams = string.Empty;
                string[] userLines = sInput.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
                Count = userLines.Length;
                int IterationCount = 0;

                foreach (string s in userLines)
                {
                    // Blank lines, between pairs or at the end, are skipped.
                    if (s.Equals(System.Environment.NewLine) || string.IsNullOrEmpty(s) || string.IsNullOrWhiteSpace(s))
                    {
                        continue;
                    }

                    if (s.Contains("="))
                    {
                        // Example: a=1, a newline and b=x y give ?a=1&b=x%20y. The line splits at
                        // its first =, so a= gives an empty value; only the value is escaped.
                        string[] sPair = s.Split(new char[] { '=' }, 2);

                        // The & separator goes before every pair but the first.
                        if (IterationCount == 0)
                            outputparams += sPair[0] + "=" + Uri.EscapeDataString(sPair[1]);
                        else
                            outputparams += "&" + sPair[0] + "=" + Uri.EscapeDataString(sPair[1]);

                        IterationCount++;

                        // Rewritten after every line, so it always holds ? followed by all pairs
                        // processed so far.
                        sOutput = "?" + outputparams;
                    }
                    else
                        return false;
                }
            }

            // Count is the number of split lines. Input that is not all blank holds a pair, or
            // returned false above, so reaching this point after parsing returns true.
            return Count > 0;
        }

        private bool RequestUrlIsValid()
        {
            bool valid = false;
            if (TextBoxUrl.Text.Length > 0 && TextBoxUrl.Text.StartsWith("http"))
            {
                // expect some filled in value even if bogus
                // we simply count fields
                int fieldCount = TextBoxUrl.Text.Split(new char[] { '.' }).Length - 1;
                int serverFieldCount = TextBoxUrl.Text.Split(new char[] { '/' }).Length - 1;
                if (fieldCount >= 1 && serverFieldCount >= 3)
                    valid = true;
            }
            return valid;
        }

        private bool ContentTypeIsValid()
        {
            return TextBoxRequestContentType.Text.Length > 0;
        }

        private string SendRequest(string sUrl, string sParameterList, string sMethod, string sContentType)
        {
            string sResult = string.Empty;
            sResult = LiveMapsUtils.MyHttpRequest(sUrl, sParameterList, sMethod, sContentType);
            // Only a non-empty response overwrites m_sToken, so a failed retry leaves the token
            // from an earlier success in place.
            if (sResult.Length > 0)
            {
                m_sToken = sResult;
                return sResult;
            }
            return string.Empty;
        }

        private void FormAuthorizationAssistant_Load(object sender, EventArgs e)
        {
            PopulateFields();
        }

        private void FormAuthorizationAssistant_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is carriage return, so Enter key presses that reach the form are marked
            // handled.
            if (e.KeyChar == (char)13)
                e.Handled = true;
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            return base.ProcessKeyPreview(ref m);
        }

        //  method fixes issue with first display being at top left rather than center form
        private void FormAuthorizationAssistant_Shown(object sender, EventArgs e)
        {
            // Moves the dialog to the owner's top-left corner. This reads Owner, so the form must
            // be shown with an owner.
            Top = Owner.Top;
            Left = Owner.Left;
        }

        private void FormAuthorizationAssistant_FormClosing(object sender, FormClosingEventArgs e)
        {
            // when button OK is pressed, form will still close from use clicking OK
            // we don't want that to happen, so cancel it
            // only the button flow will allow the OK'ed closure
            if (!m_bInputValidated && this.DialogResult == DialogResult.OK)
            {
                // Any close whose DialogResult is not OK, such as one from ButtonCancel, is never
                // blocked here.
                e.Cancel = true;
            }
        }
    }
}
