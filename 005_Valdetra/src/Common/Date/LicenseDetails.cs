/*
 * Plain data holder for license fields, with the expiry date and support period kept as strings.
 */
namespace Valdetra.Common.Date
{
    public class LicenseDetails
    {
        public int Id { get; set; }
        public int NumOfSeats { get; set; }
        public string ActivationKey { get; set; }
        public string ExpiryDate { get; set; }
        public string Product { get; set; }
        public string ClientInfo { get; set; }
        public string SupportPeriod { get; set; }
    }
}
