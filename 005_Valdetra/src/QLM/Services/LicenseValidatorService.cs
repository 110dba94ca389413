/*
 * Creates the host program's license validator (instance 0), whose settings are kept in
 * License.ini of the QLM settings folder.
 */
using System.IO;
using Valdetra.QLM.Core;
using Valdetra.QLM.Core.Abstract;

namespace Valdetra.QLM.Services
{
    public class LicenseValidatorService
    {
        public ILicenseValidator CreateInstance()
        {
            return new LicenseValidator(0, Path.Combine(NetworkLicenseValidatorService.SettingsFolder, "License.ini"));
        }
    }
}
