/*
 * The license dialog: it shows the license state, takes an activation key and asks the validator
 * to activate it; a refusal is shown to the user and the dialog stays open for another key.
 */
using System.Drawing;
using System.Windows.Forms;
using Valdetra.Common.Properties;
using Valdetra.QLM.Core.Abstract;
using Valdetra.QLM.Services;

namespace Valdetra.QLM.Views
{
    /// <summary>
    /// A fixed-size dialog that shows whether the validator's license is valid (with its error
    /// message if not), takes an activation key and hands it to the validator. Success closes the
    /// dialog with OK. A refusal refreshes the state line, shows the server's message and leaves
    /// the dialog open for another key. Cancel closes it with Cancel.
    /// </summary>
    internal class LicenseForm : Form
    {
        private readonly ILicenseValidator validator;
        private readonly Label stateLabel = new Label { Location = new Point(12, 12), Size = new Size(400, 54) };
        private readonly TextBox keyTextBox = new TextBox { Location = new Point(12, 110), Width = 400 };

        public LicenseForm(ILicenseValidator validator)
        {
            this.validator = validator;
            Text = Resources.ActivationKey;
            ClientSize = new Size(424, 182);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            var activateButton = new Button { Text = Resources.Activate, Location = new Point(256, 146) };
            var cancelButton = new Button { Text = Resources.Cancel, Location = new Point(337, 146), DialogResult = DialogResult.Cancel };
            activateButton.Click += (s, e) => ActivateKey();
            Controls.AddRange(new Control[]
            {
                stateLabel,
                new Label { Text = Resources.EnterYourActivationKey, Location = new Point(12, 70), Size = new Size(400, 36) },
                keyTextBox, activateButton, cancelButton
            });
            AcceptButton = activateButton;
            CancelButton = cancelButton;
            // The state line is filled here and again only after a refused key, so a change made
            // elsewhere while the dialog is open isn't shown.
            ShowState();
        }

        private void ShowState()
        {
            stateLabel.Text = validator.IsLicenseValid ? Resources.YourLicenseIsActive :
                Resources.Invalid_License + ": " + validator.ErrorMessage;
        }

        private void ActivateKey()
        {
            try
            {
                // A refusal arrives as LicenseManagerException; other exceptions are not caught
                // here.
                validator.ActivateKey(keyTextBox.Text);
                // This line is reached only when ActivateKey returned without throwing; setting
                // DialogResult then closes the modal dialog with OK.
                DialogResult = DialogResult.OK;
            }
            catch (LicenseManagerException ex)
            {
                ShowState();
                MessageBox.Show(this, ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
