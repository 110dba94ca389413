/*
 * Holds a list of feature names for display and a close command that runs the action handed in by
 * the owning window, so the view model closes the window without holding a reference to it.
 */
using Valdetra.Common.Helpers;
using System;
using System.Collections.Generic;

namespace Valdetra.QLM.ViewModels
{
    internal class FeatureListViewModel : Notifier
    {
        public List<string> Features { get; }

        public RelayCommand CloseCommand { get; }

        private readonly Action closeAction;

        public FeatureListViewModel(List<string> features, Action closeAction)
        {
            this.closeAction = closeAction;
            Features = features;
            CloseCommand = new RelayCommand(OnClose);
        }

        private void OnClose(object obj)
        {
            closeAction?.Invoke();
        }
    }
}
