/*
 * LicenseSettingsCleanup snapshots the files in NetworkLicenseValidatorService.SettingsFolder when
 * a test instance is built. Dispose deletes files added since then and rewrites the saved ones,
 * and both this class and InteropTests inherit it. The tests check that a host license is refused
 * and grants nothing, and that server settings written under one instance index are read back by
 * another validator of that index. They also cover index numbering, port choice and deletion, a
 * failed connect, and the dongle maintenance date against a simulated day offset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Valdetra.Common.Data;
using Valdetra.Common.Helpers;
using Valdetra.QLM.Core;
using Valdetra.QLM.Core.Abstract;
using Valdetra.QLM.Services;
using Xunit;

namespace Valdetra.Tests
{
    /// <summary>
    /// Deletes the license settings files a test made in the QLM settings folder and puts back
    /// the contents of those that were there before.
    /// </summary>
    public class LicenseSettingsCleanup : IDisposable
    {
        /// <summary>
        /// A field initializer runs before any derived test constructor, so the snapshot is taken
        /// before test code can write settings; only files directly in the folder are saved.
        /// </summary>
        private readonly Dictionary<string, byte[]> existing = Files().ToDictionary(f => f, File.ReadAllBytes);

        private static string[] Files() => Directory.Exists(NetworkLicenseValidatorService.SettingsFolder)
            ? Directory.GetFiles(NetworkLicenseValidatorService.SettingsFolder) : new string[0];

        public void Dispose()
        {
            // Files created during the test are deleted, and the next loop rewrites every saved
            // file, which also recreates any the test deleted.
            foreach (string file in Files().Except(existing.Keys))
                File.Delete(file);
            foreach (KeyValuePair<string, byte[]> file in existing)
                File.WriteAllBytes(file.Key, file.Value);
        }
    }

    public class LicenseValidatorTests : LicenseSettingsCleanup
    {
        /// <summary>
        /// Builds a validator from the host, non-network service and inits it with the current
        /// RoadEng version, as every check here needs.
        /// </summary>
        private static ILicenseValidator HostValidator()
        {
            ILicenseValidator validator = new LicenseValidatorService().CreateInstance();
            validator.Init(Constants.CurrentRoadEngVersion);
            return validator;
        }

        [Fact]
        public void HostLicenseCheckIsRefusedWithTheServersMessageAndGrantsNothing()
        {
            ILicenseValidator validator = HostValidator();

            Assert.False(validator.VerifyLicenseAtStartup());
            Assert.Contains("refused", validator.ErrorMessage);
            Assert.False(validator.VerifyLicense());

            // The refusal message names the key and is also kept as ErrorMessage; each later
            // license operation is refused the same way.
            var refusal = Assert.Throws<LicenseManagerException>(() => validator.ActivateKey("KEY-1234"));
            Assert.Contains("KEY-1234", refusal.Message);
            Assert.Equal(refusal.Message, validator.ErrorMessage);
            Assert.Throws<LicenseManagerException>(() => validator.ActivateKey("KEY-1234", "id", "PC1"));
            Assert.Throws<LicenseManagerException>(() => validator.CreateTempLicenseKey(3));
            Assert.Throws<LicenseManagerException>(() => validator.DeleteActivationKey("KEY-1234", "PC1", "id"));
            Assert.Throws<LicenseManagerException>(() => validator.Deactivate());

            Assert.False(validator.IsLicenseValid);
            Assert.False(validator.IsEvaluation || validator.IsSubscription || validator.EvaluationExpired);
            Assert.Equal(LicenseTypes.NotDefined, validator.QlmLicenseType);
            Assert.Equal(0, validator.NumberOfLicenses);
            Assert.Empty(validator.GetFeatures());
            Assert.Equal("", validator.GetCustomerInfo());
            Assert.False(validator.IsMaintenancePlanActive());
        }

        [Fact]
        public void SettingsRoundTripThroughANewValidatorOfTheSameInstance()
        {
            var service = new NetworkLicenseValidatorService();
            // An unused index keeps this test from overwriting an existing server instance; the
            // cleanup removes its files afterwards.
            int instance = service.GetNextServerLicenseIndex();
            ILicenseValidator first = service.CreateInstance(instance);
            first.Init(Constants.CurrentRoadEngVersion);
            first.ServerLicenseName = "Site A";
            first.ServerPort = 5123;
            first.BorrowNumOfDays = 5;
            first.SetProxySettings(new ProxySettings { Host = "proxy", Port = 8080, IsHostSet = true, User = "me" });
            var borrowed = new ServerNode("PC1", "id-1", "10.0.0.1") { Status = ServerNodeStatus.Offline, ExpiryDate = new DateTime(2030, 1, 2) };
            // Only the node marked Offline comes back from GetOfflineComputers below; PC2, left at
            // its default status, is not returned.
            first.StoreOfflineComputer(new[] { borrowed, new ServerNode("PC2", "id-2", "10.0.0.2") });
            // Activation still fails, yet the key is kept: the second validator's details report
            // "KEY-1".
            Assert.Throws<LicenseManagerException>(() => first.ActivateKey("KEY-1"));

            // A separate validator of the same index sees every value, so the settings are
            // persisted per index rather than held by the first object.
            ILicenseValidator second = service.CreateInstance(instance);
            second.Init(Constants.CurrentRoadEngVersion);
            Assert.Equal("Site A", second.ServerLicenseName);
            Assert.Equal(5123, second.ServerPort);
            Assert.Equal(5, second.BorrowNumOfDays);
            ProxySettings proxy = second.GetProxySettings();
            // IsHostSet written as true comes back as UseProxyServer.
            Assert.True(proxy.UseProxyServer);
            Assert.Equal("proxy:8080 me", proxy.Host + ":" + proxy.Port + " " + proxy.User);
            ServerNode offline = Assert.Single(second.GetOfflineComputers());
            Assert.Equal(borrowed, offline);
            Assert.Equal(ServerNodeStatus.Offline, offline.Status);
            Assert.Equal(borrowed.ExpiryDate, offline.ExpiryDate);

            var details = second.GetLicenseDetails();
            Assert.Equal(instance, details.Id);
            Assert.Equal("KEY-1", details.ActivationKey);
            Assert.Equal(0, details.NumOfSeats);
            Assert.Contains(Constants.CurrentRoadEngVersion.ToString(), details.Product);

            // The second validator keeps "Site A" until ReloadSettings rereads the stored
            // settings.
            first.ServerLicenseName = "Site B";
            second.ReloadSettings();
            Assert.Equal("Site B", second.ServerLicenseName);
        }

        [Fact]
        public void ServerInstancesAreListedNumberedNamedUniquelyAndDeleted()
        {
            var service = new NetworkLicenseValidatorService();
            int first = service.GetNextServerLicenseIndex();
            // Instance indexes start at 1.
            Assert.True(first >= 1);
            ILicenseValidator alpha = service.CreateInstance(first);
            alpha.Init(Constants.CurrentRoadEngVersion);
            alpha.ServerLicenseName = "Alpha";
            // A free port is given to Alpha so the later GetAvailablePort call must skip it.
            alpha.ServerPort = service.GetAvailablePort();

            Assert.Contains(first, service.GetServerLicenseIndexes());
            // Once Alpha exists its index counts as taken, so the next index is one higher.
            Assert.Equal(first + 1, service.GetNextServerLicenseIndex());
            Assert.True(service.LicenseNameExist("Alpha"));
            Assert.False(service.LicenseNameExist("Beta"));

            int port = service.GetAvailablePort();
            Assert.NotEqual(alpha.ServerPort, port);
            // Start throws if the port is already bound, so this shows the returned port is really
            // free on the machine.
            var listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            listener.Stop();

            // Deleting the instance drops both its index and its name.
            service.DeleteLicenseServer(first);
            Assert.DoesNotContain(first, service.GetServerLicenseIndexes());
            Assert.False(service.LicenseNameExist("Alpha"));
        }

        [Fact]
        public void ConnectingToAPortWithNoServerFailsWithAMessage()
        {
            ILicenseValidator validator = HostValidator();

            // Nothing listens on a freshly found free port, so Connect fails and must leave a
            // message and no license.
            Assert.False(validator.Connect("localhost", new NetworkLicenseValidatorService().GetAvailablePort()));

            Assert.False(string.IsNullOrEmpty(validator.ErrorMessage));
            Assert.False(validator.IsLicenseValid);
            Assert.Equal(LicenseTypes.NotDefined, validator.QlmLicenseType);
        }

        [Fact]
        public void DongleMaintenancePlanIsActiveUntilItsDateIsPastTheSimulatedToday()
        {
            ILicenseValidator validator = HostValidator();
            // Worked example: the plan ends 10 days after today.
            DateTime end = DateTime.Today.AddDays(10);
            validator.SetDongleMaintenanceDate((short)end.Year, (short)end.Month, (short)end.Day);
            // The date alone grants nothing until the dongle is marked initialized.
            Assert.False(validator.IsMaintenancePlanActive());

            validator.SetIsDongleInitialized(true);
            Assert.True(validator.IsMaintenancePlanActive());
            Assert.Equal(end, validator.GetMaintenancePlanEndDate());
            // A simulated day 10 falls on the end date and still counts as active; day 11 is past
            // it.
            validator.SetSimulatedDateTime(10);
            Assert.True(validator.IsMaintenancePlanActive());
            validator.SetSimulatedDateTime(11);
            Assert.False(validator.IsMaintenancePlanActive());

            // Moving the date 1000 days back still yields no valid license.
            validator.SetSimulatedDateTime(-1000);
            Assert.False(validator.VerifyLicense());
            Assert.False(validator.IsLicenseValid);
        }
    }
}
