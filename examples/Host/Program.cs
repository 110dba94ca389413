/*
 * Does the host program's part for the COM entry point, as the native host does through COM:
 * it creates ValdetraInteropService, sets the culture from its first argument and drives one
 * bridge, printing what each call returns.
 *
 *   Host CULTURE license                                the license check, its dialogs and facts
 *   Host CULTURE map PROVIDER MODE [LAT LNG ZOOM]       the map dialog; prints the saved path
 *   Host CULTURE map PROVIDER MODE features [FOLDER]    the map dialog over a small polygon
 *   Host CULTURE network ADDRESS PORT                   joins a floating license server
 *   Host CULTURE pdf PROJECT                            opens the PDF beside a project
 *
 * The wizard and splash bridges are WPF and are not called here.
 */
using System;
using System.Globalization;
using Valdetra.Common.Helpers;
using Valdetra.Interop;

namespace Valdetra.Examples.Host
{
    internal static class Program
    {
        private const int NoOwnerWindow = 0;

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Host CULTURE (license | map PROVIDER MODE [LAT LNG ZOOM | features [FOLDER]] | network ADDRESS PORT | pdf PROJECT)");
                return 1;
            }

            IValdetraInteropService service = new ValdetraInteropService();
            service.SetCulture(args[0]);
            Console.WriteLine("SetCulture({0}): {1}", args[0], CultureInfo.CurrentCulture.Name);

            switch (args[1])
            {
                case "license":
                    License(service.GetLicenseValidator());
                    break;
                case "map":
                    Console.WriteLine("Saved data path: \"{0}\"", Map(service.GetGMapInterop(), args));
                    break;
                case "network":
                    ILicenseValidatorInterop validator = service.GetLicenseValidator();
                    validator.Init(Constants.CurrentRoadEngVersion);
                    Console.WriteLine("Connect({0}, {1}): {2}", args[2], args[3], validator.Connect(args[2], int.Parse(args[3])));
                    PrintFacts(validator);
                    validator.Close();
                    break;
                case "pdf":
                    service.GetGettingStarted().OpenPdfForFile(args[2]);
                    Console.WriteLine("OpenPdfForFile({0}) done", args[2]);
                    break;
                default:
                    Console.WriteLine("unknown command " + args[1]);
                    return 1;
            }
            return 0;
        }

        private static void License(ILicenseValidatorInterop validator)
        {
            validator.Init(Constants.CurrentRoadEngVersion);
            bool valid = validator.VerifyLicenseAtStartup();
            Console.WriteLine("VerifyLicenseAtStartup: {0}", valid);
            if (!valid)
            {
                Console.WriteLine("DisplayInvalidLicenseDlg: {0}", validator.DisplayInvalidLicenseDlg(NoOwnerWindow));
                Console.WriteLine("DisplayLicenseDlg: {0}", validator.DisplayLicenseDlg(NoOwnerWindow));
            }
            PrintFacts(validator);
            validator.Close();
        }

        private static void PrintFacts(ILicenseValidatorInterop validator)
        {
            Console.WriteLine("Id {0}, product {1} {2}, valid {3}, type {4}, licenses {5}, evaluation {6} (expired {7}), subscription {8}",
                validator.Id, validator.ProductName, validator.ProductVersion, validator.IsLicenseValid, validator.QlmLicenseType,
                validator.NumberOfLicenses, validator.IsEvaluation, validator.EvaluationExpired, validator.IsSubscription);
            Console.WriteLine("Features [{0}], customer \"{1}\", maintenance plan active {2}",
                string.Join(",", validator.GetFeatures()), validator.GetCustomerInfo(), validator.IsMaintenancePlanActive());
        }

        private static string Map(IGMapInteropService map, string[] args)
        {
            map.SetRuntimeParameters(args[2], args[3]);
            if (args.Length > 4 && args[4] == "features")
            {
                double[] lat = { 49.30, 49.30, 49.25, 49.25 };
                double[] lng = { -123.15, -123.05, -123.05, -123.15 };
                int[] counter = { 4 };
                return args.Length > 5
                    ? map.ShowDlgWithFeatures(NoOwnerWindow, lat, lng, counter, true, args[5])
                    : map.ShowDlgWithFeatures(NoOwnerWindow, lat, lng, counter, true);
            }
            if (args.Length > 6)
            {
                return map.ShowDlg(NoOwnerWindow, double.Parse(args[4], CultureInfo.InvariantCulture),
                    double.Parse(args[5], CultureInfo.InvariantCulture), int.Parse(args[6]));
            }
            return map.ShowDlg(NoOwnerWindow);
        }
    }
}
