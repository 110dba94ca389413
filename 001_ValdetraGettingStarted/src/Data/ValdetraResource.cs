/*
 * Describes the tutorial and support links that the wizard lists. Each has a display name from the
 * resource strings, a target from Constants and an optional icon pack URI. Instances come only
 * from the two static list builders, because the constructor is private. Each item owns a command
 * that passes its target to Process.Start, which opens it with the default handler.
 */
using Valdetra.Common.Helpers;
using Valdetra.Common.Properties;
using System.Collections.Generic;
using System.Diagnostics;

namespace Valdetra.GettingStarted.Data
{
    class ValdetraResource
    {
        public string Name { get; }
        public string Url { get; }
        public string Icon { get; }

        public RelayCommand ActionCommand { get; }

        private ValdetraResource(string name, string url, string icon = null)
        {
            this.Name = name;
            this.Url = url;
            this.Icon = icon;

            this.ActionCommand = new RelayCommand(OnAction);
        }

        private void OnAction(object obj)
        {
            // The command parameter is ignored; each item always opens its own Url.
            Process.Start(Url);
        }

        #region Static Methods

        public static List<ValdetraResource> GetTutorialList(WizardModule module)
        {
            return new List<ValdetraResource>
            {
                new ValdetraResource(Resources.DownloadTutorialPDF, Constants.DownloadTutorialPDFLink),
                new ValdetraResource(Resources.DownloadCompleteDataSet, Constants.DownloadCompleteDataSetLink)
            };
        }

        public static List<ValdetraResource> GetResourceList()
        {
            // Icons are pack URIs into the Valdetra.Common assembly.
            return new List<ValdetraResource>
            {
                new ValdetraResource(Resources.ValdetraKnowledgeBase, Constants.ValdetraKnowledgeBaseLink, "/Valdetra.Common;component/Resources/knowledge-base.png"),
                new ValdetraResource(Resources.ContactTechnicalSupport, Constants.ContactTechnicalSupportLink, "/Valdetra.Common;component/Resources/tech-support.png"),
                new ValdetraResource(Resources.WatchAVideo, Constants.WatchAVideoLink, "/Valdetra.Common;component/Resources/Video.png"),
                new ValdetraResource(Resources.BookACustomDemonstration, Constants.BookACustomDemonstrationLink, "/Valdetra.Common;component/Resources/demo.png")
            };
        }
        #endregion
    }
}
