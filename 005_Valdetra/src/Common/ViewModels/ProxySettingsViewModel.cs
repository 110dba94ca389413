/*
 * Edits a ProxySettings object through a working copy of its values. The constructor loads the
 * values into the view model, the bound window changes them, and SetParametersCommand writes them
 * all back before calling the close action with true. Until that command runs, the original object
 * is left untouched, so closing any other way discards the edits. The password goes through the
 * PasswordBox control instead of a property, because PasswordBox.Password cannot be data-bound in
 * WPF. Only the two flags raise change notifications. The other values are filled in the
 * constructor, before the view sets its DataContext, so bindings read them when they attach.
 */
using Valdetra.Common.Data;
using Valdetra.Common.Helpers;
using System;
using System.Windows.Controls;

namespace Valdetra.Common.ViewModels
{
    internal class ProxySettingsViewModel : Notifier
    {
        /// <summary>
        /// The default of 80 is always replaced by the stored port in GetParameters.
        /// </summary>
        public int Port { get; set; } = 80;
        public bool IsUserCredentialsSet
        {
            get { return isUserCredentialsSet; }
            set
            {
                isUserCredentialsSet = value;
                OnPropertyChanged(nameof(IsUserCredentialsSet));
            }
        }

        public bool IsHostSet
        {
            get { return isHostSet; }
            set
            {
                isHostSet = value;
                OnPropertyChanged(nameof(IsHostSet));
            }
        }

        public string User { get; set; }
        public string Domain { get; set; }

        public RelayCommand SetParametersCommand { get; set; }

        private readonly Action<bool> closeAction;
        private readonly PasswordBox passwordCtr;
        private readonly ProxySettings proxySettings;
        private bool isUserCredentialsSet;
        private bool isHostSet;

        public ProxySettingsViewModel(ProxySettings proxySettings, Action<bool> closeAction, PasswordBox passwordCtr)
        {
            this.closeAction = closeAction;
            this.passwordCtr = passwordCtr;
            this.proxySettings = proxySettings;
            SetParametersCommand = new RelayCommand(OnSetParameters);
            // Fails with a null reference if proxySettings or passwordCtr is null.
            GetParameters();
        }

        private void GetParameters()
        {
            IsUserCredentialsSet = proxySettings.IsUserCredentialsSet;
            User = proxySettings.User;
            Domain = proxySettings.Domain;
            passwordCtr.Password = proxySettings.Password;
            IsHostSet = proxySettings.IsHostSet;
            Port = proxySettings.Port;
            Host = proxySettings.Host;
        }

        public string Host { get; set; }

        private void OnSetParameters(object obj)
        {
            proxySettings.IsUserCredentialsSet = IsUserCredentialsSet;
            proxySettings.User = User;
            proxySettings.Domain = Domain;
            // Reads the password at apply time, so only what is typed in the box at that moment is
            // saved.
            proxySettings.Password = passwordCtr.Password;
            proxySettings.IsHostSet = IsHostSet;
            proxySettings.Port = Port;
            proxySettings.Host = Host;
            closeAction?.Invoke(true);
        }
    }
}
