/*
 * Centres the next message box over its owner form. While an instance lives it watches the
 * application's open forms whenever the message loop (the message box's own included) goes idle;
 * the first new form that shows up is moved to the middle of the owner. WinForms only: no Win32
 * calls, so it works where MessageBox is itself a WinForms form (Mono).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Valdetra.Common.Helpers
{
    public class CenterWinDialog : IDisposable
    {
        private readonly Form owner;
        private readonly List<Form> before;

        public CenterWinDialog(Form owner)
        {
            this.owner = owner;
            before = Application.OpenForms.Cast<Form>().ToList();
            Application.Idle += OnIdle;
        }

        private void OnIdle(object sender, EventArgs e)
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !before.Contains(f));
            if (dialog != null)
            {
                Application.Idle -= OnIdle;
                Rectangle area = owner.Bounds;
                dialog.Location = new Point(area.Left + (area.Width - dialog.Width) / 2, area.Top + (area.Height - dialog.Height) / 2);
            }
        }

        public void Dispose()
        {
            Application.Idle -= OnIdle;
        }
    }
}
