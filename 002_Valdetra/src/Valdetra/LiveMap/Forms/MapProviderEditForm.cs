/*
 * Keeps an editable map-provider list on a private handler built from the caller's handler, and
 * copies it back only on request. The caller calls SetMapProviderHandler before showing the form
 * and GetProviderHandler after it closes. Selecting a list entry or editing a text box runs
 * CommitChanges: GetData saves the boxes into the provider that was current, the current provider
 * switches to the selection, and PutData redraws the boxes from it. PutData detaches the
 * TextChanged handlers while it writes, so its own assignments do not commit again.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Valdetra.LiveMap.Core;
using Valdetra.Common.Properties;

namespace Valdetra.LiveMap.Forms
{
    public partial class MapProviderEditForm : Form
    {
        /// <summary>
        /// Set from GetCustomProviderInfoStatus: 0 when name and URL are both empty, 2 when both
        /// are filled, -1 otherwise. Reset to -1 on every load.
        /// </summary>
        public int m_iCustomProvidersStatus = -1;
        public const int iMinimumActivationKeyLength = 18;
        /// <summary>
        /// True while the key box holds text after the last key release in it. PutData enables the
        /// accept button when it is set, even if nothing else qualifies.
        /// </summary>
        public bool m_bKeysChanged;
        /// <summary>
        /// Blocks the three TextChanged handlers until the user has selected a list entry or
        /// pressed a key in the name or URL box. Until then, text changes are not filtered or
        /// committed.
        /// </summary>
        private bool m_bFirstEditOccurred;
        private MapProviderHandler m_oMapProviderHandler;
        public MapProviderEditForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the form loads: PopulateProviderList and GetProviderHandler both read
        /// the handler stored here. Edits go to the new handler built from the argument, and reach
        /// the caller only through GetProviderHandler.
        /// </summary>
        public void SetMapProviderHandler(MapProviderHandler _handler)
        {
            m_oMapProviderHandler = null;
            m_oMapProviderHandler = new MapProviderHandler(_handler);
        }

        /// <summary>
        /// Returns -1 and leaves the caller's handler untouched when its MapProviderInfo is null.
        /// Otherwise the caller's list is cleared and refilled with a new MapProviderEditFormInfo
        /// per local entry, and its count is returned. If the local list is null, the caller's list
        /// is kept and only its count is returned.
        /// </summary>
        public int GetProviderHandler(ref MapProviderHandler _handler)
        {
            if (_handler.MapProviderInfo != null)
            {
                if (m_oMapProviderHandler.MapProviderInfo != null)
                {
                    _handler.MapProviderInfo.Clear();
                    foreach (MapProviderEditFormInfo formInfo in m_oMapProviderHandler.MapProviderInfo)
                    {
                        MapProviderEditFormInfo info = new MapProviderEditFormInfo(formInfo);
                        _handler.MapProviderInfo.Add(info);
                    }
                }

                return (_handler.MapProviderInfo.Count);
            }
            return -1;
        }

        /// <summary>
        /// The handler must already be set, or the list stays empty. The key box, accept button and
        /// all custom-provider controls stay off until a selection runs PutData.
        /// </summary>
        private void MapProviderEditForm_Load(object sender, EventArgs e)
        {
            SetUILocalizedStrings();
            PopulateProviderList();
            CenterToParent();
            ButtonAccept.Enabled = false;
            TextBoxProviderKey.Enabled = false;
            m_bKeysChanged = false;
            m_iCustomProvidersStatus = -1;

            ButtonAuthorizationAssist.Visible = false;
            GroupBoxArea.Visible = false;
            CheckBoxUserDefinedBounds.Visible = false;
        }

        private void SetUILocalizedStrings()
        {
            ButtonAccept.Text = Resources.Ok;
            ButtonCancel.Text = Resources.LiveMapsForm_MapProviderEdit_ButtonCancel;
            LabelMapProviders.Text = Resources.LiveMapsForm_MapProviderEdit_LabelMapProviders;
            LabelCurrentlMapProviderKey.Text = Resources.LiveMapsForm_MapProviderEdit_LabelCurrentMapProviderKey;
            LabelMapProviderActivationComment.Text = Resources.LiveMapsForm_MapProviderEdit_LabelMapProviderActivationComment;
            LabelCustomName.Text = Resources.LiveMapsForm_MapProviderEdit_LabelCustomName;
            LabelCustomUrl.Text = Resources.LiveMapsForm_MapProviderEdit_LabelCustomUrl;
            Text = Resources.LiveMapsForm_MapProviderEdit_TitleBar;

            LabelLatMax.Text = Resources.LiveMapsForm_MapProviderEdit_LabelTop;
            LabelLngMax.Text = Resources.LiveMapsForm_MapProviderEdit_LabelRight;
            LabelLatMin.Text = Resources.LiveMapsForm_MapProviderEdit_LabelBottom;
            LabelLngMin.Text = Resources.LiveMapsForm_MapProviderEdit_LabelLeft;
            CheckBoxUserDefinedBounds.Text = Resources.LiveMapsForm_MapProviderCheckBox_UserDefinedBounds;
        }

        /// <summary>
        /// Items are added in MapProviderInfo order, and CommitChanges maps the selected text back
        /// through ProviderIdFromName. Each name must therefore map back to its own ID.
        /// </summary>
        private void PopulateProviderList()
        {
            if (ListBoxMapProviders != null && m_oMapProviderHandler != null && m_oMapProviderHandler.MapProviderInfo != null)
            {
                ListBoxMapProviders.Items.Clear();
                foreach (MapProviderEditFormInfo mInfo in m_oMapProviderHandler.MapProviderInfo)
                {
                    string sName = MapProviderHandler.ProviderNameFromId(mInfo.iMapProviderID);
                    ListBoxMapProviders.Items.Add(sName);
                }
            }
        }

        /// <summary>
        /// Used in false/true pairs around programmatic writes in PutData. Removing a new delegate
        /// works because delegates compare equal by target and method. Adding while already
        /// attached would make each handler run twice per change.
        /// </summary>
        private void EnableTextChangedEvents(bool bEnable)
        {
            if (bEnable)
            {
                TextBoxProviderKey.TextChanged += new EventHandler(TextBoxCurrentProviderKey_TextChanged);
                TextBoxCustomName.TextChanged += new EventHandler(TextBoxCustomName_TextChanged);
                TextBoxCustomUrl.TextChanged += new EventHandler(TextBoxCustomUrl_TextChanged);
            }
            else
            {
                TextBoxProviderKey.TextChanged -= new EventHandler(TextBoxCurrentProviderKey_TextChanged);
                TextBoxCustomName.TextChanged -= new EventHandler(TextBoxCustomName_TextChanged);
                TextBoxCustomUrl.TextChanged -= new EventHandler(TextBoxCustomUrl_TextChanged);
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// ButtonAccept carries DialogResult.OK, so ShowDialog returns OK after this commit. The
        /// caller can then read the edits with GetProviderHandler.
        /// </summary>
        private void ButtonAccept1_Click(object sender, EventArgs e)
        {
            CommitChanges(sender, e);
            Close();
        }

        private void update()
        {

        }

        /// <summary>
        /// The first selection also unlocks the TextChanged handlers. CommitChanges saves the
        /// provider that was shown before switching to the new one.
        /// </summary>
        private void ListBoxMapProviders_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (sender == ListBoxMapProviders)
            {
                m_bFirstEditOccurred = true;
                CommitChanges(sender, e);
            }
        }

        /// <summary>
        /// Measured after each key release, so clearing the box sets the flag back to false.
        /// </summary>
        private void TextBoxCurrentProviderKey_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender == TextBoxProviderKey)
            {
                m_bKeysChanged = (TextBoxProviderKey.Text.Length > 0);
            }
        }

        private void TextBoxCurrentProviderName_KeyDown(object sender, KeyEventArgs e)
        {
            m_bFirstEditOccurred = true;
        }

        private void TextBoxCurrentProviderUrl_KeyDown(object sender, KeyEventArgs e)
        {
            m_bFirstEditOccurred = true;
        }

        /// <summary>
        /// Removes every character outside letters, digits, dot, underscore and hyphen. For
        /// example, "ab c/1" becomes "abc1". The caret is then moved to the end, so typing
        /// continues after the filtered text.
        /// </summary>
        private void TextBoxCurrentProviderKey_TextChanged(object sender, EventArgs e)
        {
            if (m_bFirstEditOccurred)
            {
                if (sender == TextBoxProviderKey)
                {
                    string pattern = "[^a-zA-Z0-9._-]";
                    TextBoxProviderKey.Text = Regex.Replace(TextBoxProviderKey.Text, pattern, "");
                    TextBoxProviderKey.SelectionStart = TextBoxProviderKey.Text.Length;
                    CommitChanges(sender, e);
                }
            }
        }

        /// <summary>
        /// Keeps only ASCII letters and digits; for example, "My Map-2" becomes "MyMap2". The
        /// status is recomputed on the filtered text before committing.
        /// </summary>
        private void TextBoxCustomName_TextChanged(object sender, EventArgs e)
        {
            if (m_bFirstEditOccurred)
            {
                if (sender == TextBoxCustomName)
                {
                    string pattern = "[^a-zA-Z0-9]";
                    TextBoxCustomName.Text = Regex.Replace(TextBoxCustomName.Text, pattern, "");
                    TextBoxCustomName.SelectionStart = TextBoxCustomName.Text.Length;
                    m_iCustomProvidersStatus = GetCustomProviderInfoStatus();
                    CommitChanges(sender, e);
                }
            }
        }

        /// <summary>
        /// The URL is not filtered. Only the name/URL status is recomputed before committing.
        /// </summary>
        private void TextBoxCustomUrl_TextChanged(object sender, EventArgs e)
        {
            if (m_bFirstEditOccurred)
            {
                if (sender == TextBoxCustomUrl)
                {
                    m_iCustomProvidersStatus = GetCustomProviderInfoStatus();
                    CommitChanges(sender, e);
                }
            }
        }

        /// <summary>
        /// The order matters. GetData writes the boxes into the provider that is still current,
        /// then the current provider is switched, then PutData shows the new one. Switching first
        /// would write the old provider's text into the new one. A list item must be selected,
        /// because Items[-1] throws.
        /// </summary>
        private void CommitChanges(object sender, EventArgs e)
        {
            GetData();
            int iSelectionIndex = ListBoxMapProviders.SelectedIndex;
            int iCurrentMapProviderID = MapProviderHandler.ProviderIdFromName(ListBoxMapProviders.Items[iSelectionIndex].ToString());
            if (m_oMapProviderHandler != null)
            {
                m_oMapProviderHandler.m_iCurrentProvider = iCurrentMapProviderID;
            }
            PutData();
        }

        /// <summary>
        /// Only the accept and cancel buttons get their tooltips shown on enter and hidden on
        /// leave.
        /// </summary>
        private void OnMouseLeave(object sender, EventArgs e)
        {
            if (sender == ButtonAccept)
            {
                ToolTipMPEdit.Hide(ButtonAccept);
            }
            else if (sender == ButtonCancel)
            {
                ToolTipMPEdit.Hide(ButtonCancel);
            }
        }

        private void OnMouseEnter(object sender, EventArgs e)
        {
            if (sender == ButtonAccept)
            {
                ToolTipMPEdit.SetToolTip(ButtonAccept, Resources.LiveMapsForm_MapProviderEdit_ToolTipButtonAccept);
            }
            else if (sender == ButtonCancel)
            {
                ToolTipMPEdit.SetToolTip(ButtonCancel, Resources.LiveMapsForm_MapProviderEdit_ToolTipButtonCancel);
            }
        }

        /// <summary>
        /// Does nothing while m_iCurrentProvider is negative, which covers the first selection.
        /// IsAreaDefined decides whether the four bounds are saved; it is false while a bounds box
        /// holds non-numeric text, so double.Parse here only reads numbers (current culture).
        /// </summary>
        private void GetData()
        {
            if (m_oMapProviderHandler != null && m_oMapProviderHandler.m_iCurrentProvider >= 0)
            {
                // Get the current map provider's information and update locally
                m_oMapProviderHandler.CurrentMapProviderInfo();
                if (IsAreaDefined() == true)
                {
                    m_oMapProviderHandler.UpdateCurrentMapProvider(TextBoxCustomName.Text, TextBoxCustomUrl.Text, TextBoxProviderKey.Text,
                        double.Parse(TextBoxTop.Text), double.Parse(TextBoxLeft.Text),
                        double.Parse(TextBoxBottom.Text), double.Parse(TextBoxRight.Text));
                }
                else
                {
                    m_oMapProviderHandler.UpdateCurrentMapProvider(TextBoxCustomName.Text, TextBoxCustomUrl.Text, TextBoxProviderKey.Text);
                }
            }
        }

        /// <summary>
        /// Reads the current provider's info and writes it into the boxes with TextChanged handlers
        /// detached, then sets which controls are enabled or visible.
        /// </summary>
        private void PutData()
        {
            if (m_oMapProviderHandler != null)
            {
                MapProviderEditFormInfo info = m_oMapProviderHandler.CurrentMapProviderInfo();
                EnableTextChangedEvents(false);
                TextBoxProviderKey.Text = info.sActivationKey;
                TextBoxCustomName.Text = info.sDisplayName;
                TextBoxCustomUrl.Text = info.sUrl;

                string sActivation = string.Empty;
                string sService = string.Empty;
                // NotActivated and PartialActivated say a key is required, and PartialActivated
                // also adds the services note. Activated says no key is required. AlwaysAvailable
                // says so only when a URL is set. In every other case the comment box keeps its
                // previous text.
                switch (info.iStatus)
                {
                    case (int)MapProviderEditFormInfo.ActiveStatus.NotActivated:
                        {
                            sActivation = Resources.LiveMapsForm_MapProviderEdit_ActivationComment_Requires;
                        } break;
                    case (int)MapProviderEditFormInfo.ActiveStatus.Activated:
                        {
                            sActivation = Resources.LiveMapsForm_MapProviderEdit_ActivationComment_NotRequires;
                        } break;
                    case (int)MapProviderEditFormInfo.ActiveStatus.PartialActivated:
                        {
                            sActivation = Resources.LiveMapsForm_MapProviderEdit_ActivationComment_Requires;
                            sService = Resources.LiveMapsForm_MapProviderEdit_ActivationComment_Services;
                        } break;
                    case (int)MapProviderEditFormInfo.ActiveStatus.AlwaysAvailable:
                        {
                            if (!string.IsNullOrEmpty(info.sUrl))
                            {
                                sActivation = Resources.LiveMapsForm_MapProviderEdit_ActivationComment_NotRequires;
                            }
                        }
                        break;
                    default: break;
                }
                if (!string.IsNullOrEmpty(sActivation))
                {
                    TextBoxActivationComment.Text = string.Format(Resources.LiveMapsForm_MapProviderEdit_ActivationCommentBase, sActivation, sService);
                }
                EnableTextChangedEvents(true);


                bool bCustomProvider = m_oMapProviderHandler.IsCurrentProviderCustomizable();
                // The key box is enabled only for non-custom providers, and never for Usgs or
                // MapTiler.
                TextBoxProviderKey.Enabled = !bCustomProvider;
                if (info.iMapProviderID == (int)GMapForm.ProviderID.Usgs |
                    info.iMapProviderID == (int)GMapForm.ProviderID.MapTiler)
                {
                    TextBoxProviderKey.Enabled = false;
                }

                TextBoxCustomName.Enabled = bCustomProvider;
                TextBoxCustomUrl.Enabled = bCustomProvider;
                ButtonAuthorizationAssist.Visible = bCustomProvider;

                CheckBoxUserDefinedBounds.Visible = bCustomProvider;
                // The bounds group shows only for a custom provider with the box checked, but
                // its boxes hold the custom provider's own bounds either way, since GetData reads
                // them shown or hidden. The bounds are written with current-culture formatting,
                // which GetData's double.Parse reads back.
                GroupBoxArea.Visible = (bCustomProvider && CheckBoxUserDefinedBounds.Checked);
                if (bCustomProvider)
                {
                    TextBoxLeft.Text = string.Format("{0}", info.dLeft);
                    TextBoxRight.Text = string.Format("{0}", info.dRight);
                    TextBoxTop.Text = string.Format("{0}", info.dTop);
                    TextBoxBottom.Text = string.Format("{0}", info.dBottom);
                }

                // Accept is enabled when a key has been typed, or, for a custom provider, when
                // name and URL are both empty or both filled. A name without a URL, for example,
                // leaves it disabled unless a key was typed.
                if (ButtonAccept.Visible == true)
                {
                    ButtonAccept.Enabled = false;
                    if (m_bKeysChanged)
                    {
                        ButtonAccept.Enabled = true;
                    }

                    if (bCustomProvider == true)
                    {
                        int istatus = GetCustomProviderInfoStatus();
                        if (istatus == 0 ||
                            istatus == 2)
                        {
                            m_iCustomProvidersStatus = istatus;
                            ButtonAccept.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when name and URL are both empty and 2 when both hold text. It returns -1 when
        /// only one of them is filled, or when the current provider is not customizable. The
        /// handler must be set.
        /// </summary>
        private int GetCustomProviderInfoStatus()
        {
            int iStatus = -1;
            if (m_oMapProviderHandler.IsCurrentProviderCustomizable())
            {
                if (TextBoxCustomName.TextLength == 0)
                {
                    if (TextBoxCustomUrl.TextLength == 0)
                    {
                        iStatus = 0;
                    }
                }
                else if (TextBoxCustomName.TextLength > 0)
                {
                    if (TextBoxCustomUrl.TextLength > 0)
                    {
                        iStatus = 2;
                    }
                }                
            }
            return iStatus;
        }

        /// <summary>
        /// On a validated OK, the URL is cut at the first "?keyword=" and the token is appended.
        /// For example, with keyword "key" and token "T", "tiles/{z}?key=old&amp;v=1" becomes
        /// "tiles/{z}?key=T", so anything after the old value is dropped. A URL without "?keyword="
        /// stays unchanged.
        /// </summary>
        private void ButtonAuthorizationAssist_Click(object sender, EventArgs e)
        {
            string sKeyWord = string.Empty;
            string sToken = string.Empty;
            FormAuthorizationAssistant authorizationAssist = new FormAuthorizationAssistant();

            authorizationAssist.Owner = this;
            if (authorizationAssist.ShowDialog(this) == DialogResult.OK && authorizationAssist.m_bInputValidated == true)
            {
                sToken = authorizationAssist.m_sToken;
                sKeyWord = authorizationAssist.m_sKeyWord;

                string[] splits = TextBoxCustomUrl.Text.Split(new string[] { "?" + sKeyWord + "=", }, StringSplitOptions.None);
                if (splits.Length > 1)
                {
                    // Assigning the URL raises TextChanged, which recomputes the status and
                    // commits once editing has started.
                    TextBoxCustomUrl.Text = splits[0] + "?" + sKeyWord + "=" + sToken;
                }
            }
            authorizationAssist.Dispose();
        }

        /// <summary>
        /// Blank boxes count as 0, and a box with non-numeric text leaves the area undefined. The
        /// area is defined only when left differs from right and top differs from bottom. For
        /// example, left -10, right 20, top 50 and bottom 40 gives true, while top 45 and bottom
        /// 45 gives false. The boxes are read even while the group is hidden.
        /// </summary>
        private bool IsAreaDefined()
        {
            bool bAreaDefined = false;
            bool bNumbers = true;
            if (m_oMapProviderHandler != null && m_oMapProviderHandler.IsCurrentProviderCustomizable())
            {
                double dLeft = 0.0d;
                if (!string.IsNullOrWhiteSpace(TextBoxLeft.Text) && !string.IsNullOrEmpty(TextBoxLeft.Text))
                {
                    bNumbers &= double.TryParse(TextBoxLeft.Text, out dLeft);
                }
                double dRight = 0.0d;
                if (!string.IsNullOrWhiteSpace(TextBoxRight.Text) && !string.IsNullOrEmpty(TextBoxRight.Text))
                {
                    bNumbers &= double.TryParse(TextBoxRight.Text, out dRight);
                }
                double dTop = 0.0d;
                if (!string.IsNullOrWhiteSpace(TextBoxTop.Text) && !string.IsNullOrEmpty(TextBoxTop.Text))
                {
                    bNumbers &= double.TryParse(TextBoxTop.Text, out dTop);
                }
                double dBottom = 0.0d;
                if (!string.IsNullOrWhiteSpace(TextBoxBottom.Text) && !string.IsNullOrEmpty(TextBoxBottom.Text))
                {
                    bNumbers &= double.TryParse(TextBoxBottom.Text, out dBottom);
                }

                bAreaDefined = (bNumbers && dLeft != dRight && dTop != dBottom);
            }

            return bAreaDefined;
        }

        /// <summary>
        /// Only redraws and does not run GetData first. Checking the box therefore refills the
        /// bounds from stored info, replacing values typed since the last commit.
        /// </summary>
        private void CheckBoxUserDefinedBounds_CheckedChanged(object sender, EventArgs e)
        {
            PutData();
        }
    }
}
