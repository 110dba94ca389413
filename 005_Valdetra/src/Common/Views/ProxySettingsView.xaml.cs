/*
 * Dialog for editing a ProxySettings object. It is bound to ProxySettingsViewModel, which gets the
 * PasswordBox directly and calls OnClose when the settings are applied.
 */
using Valdetra.Common.Data;
using Valdetra.Common.ViewModels;
using System.Windows;

namespace Valdetra.Common.Views
{
    /// <summary>
    /// Interaction logic for ProxySettingsView.xaml
    /// </summary>
    public partial class ProxySettingsView : Window
    {
        public ProxySettingsView(ProxySettings proxySettings)
        {
            InitializeComponent();
            this.DataContext = new ProxySettingsViewModel(proxySettings, OnClose, PasswordBox);
        }

        private void OnClose(bool dialogResult)
        {
            // Setting DialogResult tells ShowDialog's caller whether the settings were applied.
            DialogResult = dialogResult;
            Close();
        }
    }
}
