/*
 * Holds the wizard's lists and commands, and fills in the single WizardResult that the window
 * exposes after it closes. The constructor loads the example projects, tutorials and support links
 * once. Both commands copy the current DisplayAgain flag into the result before they call the
 * close action, so the flag is recorded only when the user leaves through one of them.
 */
using Valdetra.Common.Helpers;
using Valdetra.GettingStarted.Data;
using System;
using System.Collections.Generic;

namespace Valdetra.GettingStarted.ViewModels
{
    class GettingStartedWizardViewModel : Notifier
    {
        #region Private Fileds
        private bool displayAgain;
        private readonly Action closeAction;
        #endregion

        #region Pubic Properties
        public List<ExampleProject> ExampleProjects { get; }
        public List<ValdetraResource> Tutorials { get; set; }
        public List<ValdetraResource> Resources { get; set; }

        public WizardResult Result { get; }

        public bool DisplayAgain
        {
            get { return displayAgain; }
            set
            {
                displayAgain = value;

                // Raises change notification so that bindings see changes made from code.
                OnPropertyChanged(nameof(DisplayAgain));
            }
        }

        public RelayCommand CloseCommand { get; set; }
        public RelayCommand ExampleActionCommand { get; }
        #endregion

        public GettingStartedWizardViewModel(WizardModule module, bool displayAgain, Action closeAction)
        {
            this.closeAction = closeAction;
            this.displayAgain = displayAgain;

            this.Result = new WizardResult();
            this.CloseCommand = new RelayCommand(OnCloseCommand);

            this.ExampleActionCommand = new RelayCommand(OnAction);

            ExampleProjects = ExampleProject.GetList(module);
            Tutorials = ValdetraResource.GetTutorialList(module);
            Resources = ValdetraResource.GetResourceList();
        }

        private void OnAction(object obj)
        {
            // Only an ExampleProject parameter sets the open-project command and path. Any other
            // parameter, including null, closes the wizard with NoAction.
            if (obj is ExampleProject project)
            {
                Result.Command = WizardCommand.OpenPrjectFile;
                Result.Options = project.ProjectFilePath;
            }

            Result.DisplayAgain = DisplayAgain;
            // closeAction may be null; the result is then filled in but nothing closes.
            closeAction?.Invoke();
        }

        private void OnCloseCommand(object obj)
        {
            Result.DisplayAgain = DisplayAgain;
            closeAction?.Invoke();
        }
    }
}
