/*
 * Fixed values shared by the suite: the support and tutorial links the wizard opens, the name and
 * local address of the network license service, and the product versions the license validator
 * accepts (MinRoadEngVersion <= CurrentRoadEngVersion <= MaxRoadEngVersion).
 */
namespace Valdetra.Common.Helpers
{
    public static class Constants
    {
        public const string DownloadTutorialPDFLink = "https://www.valdetra.com/downloads/tutorials";
        public const string DownloadCompleteDataSetLink = "https://www.valdetra.com/downloads/datasets";
        public const string ValdetraKnowledgeBaseLink = "https://www.valdetra.com/support/knowledge-base";
        public const string ContactTechnicalSupportLink = "https://www.valdetra.com/support/contact";
        public const string WatchAVideoLink = "https://www.valdetra.com/videos";
        public const string BookACustomDemonstrationLink = "https://www.valdetra.com/demo";

        public const string NetworkLicenseServiceName = "ValdetraNetworkLicenseService";
        public const string NetworkLicenseServiceAddress = "net.pipe://localhost/ValdetraNetworkLicenseService";

        public const int MinRoadEngVersion = 10;
        public const int CurrentRoadEngVersion = 12;
        public const int MaxRoadEngVersion = 12;
    }
}
