/*
 * Tests the license service side: running QlmService as a console process, NetworkServer instance
 * management with a recording callback channel, and FloatingServer seat handling over a faked
 * validator. Requests to the floating server are field lists joined by StringCipher.Separator and
 * encrypted with Secret, and replies come back as object arrays of success, message and sometimes
 * a required action. GrantedFloatingServer builds a validator from TestProxy that answers by
 * member name, so seat count, features and borrowing are fixed. ServiceFactory registrations and
 * the NLog configuration are process-wide, so each test sets up what it uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using NLog;
using NLog.Config;
using NLog.Targets;
using Valdetra.Common;
using Valdetra.Common.Data;
using Valdetra.Common.Events;
using Valdetra.Common.Helpers;
using Valdetra.Common.Properties;
using Valdetra.Common.Services;
using Valdetra.QLM.Core.Abstract;
using Valdetra.QLM.Service;
using Valdetra.QLM.Service.Services;
using Valdetra.QLM.Services;
using Xunit;

namespace Valdetra.Tests
{
    public class QlmServiceTests : LicenseSettingsCleanup
    {
        /// <summary>
        /// Key used to encrypt request payloads; a payload encrypted with another key is rejected
        /// with DecryptionError.
        /// </summary>
        private const string Secret = "CIPHER-SECRET-PLACEHOLDER";

        /// <summary>
        /// Replaces the global NLog configuration with one in-memory target, formatted as "level
        /// message", so tests can match exact log lines.
        /// </summary>
        private static MemoryTarget CaptureLog()
        {
            var target = new MemoryTarget { Layout = "${level} ${message}" };
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(target);
            LogManager.Configuration = config;
            return target;
        }

        private static void RegisterServices()
        {
            ServiceFactory.Register(new EventAggregator());
            ServiceFactory.Register(new NetworkLicenseValidatorService());
        }

        /// <summary>
        /// Joins the fields with the cipher's separator and encrypts them, building request
        /// payloads in the form the servers expect.
        /// </summary>
        private static string Payload(params string[] fields) => StringCipher.Encrypt(string.Join(StringCipher.Separator, fields), Secret);

        /// <summary>
        /// Console.ReadLine of RunAsConsole: the moment the service is running.
        /// </summary>
        private class WhileRunning : TextReader
        {
            /// <summary>
            /// Must be set before the service reads from the console; ReadLine returns an empty
            /// line after the check, which lets RunAsConsole go on to stop the service.
            /// </summary>
            public Action Check;
            public override string ReadLine() { Check(); return ""; }
        }

        [Fact]
        public void ServiceStartRegistersServicesAndRestoresSavedInstancesAndStopUnregistersThem()
        {
            MemoryTarget log = CaptureLog();
            // The saved instance is created and named before the service starts, so the service
            // has an instance to restore.
            var saved = new NetworkLicenseValidatorService();
            int instance = saved.GetNextServerLicenseIndex();
            ILicenseValidator settings = saved.CreateInstance(instance);
            settings.ServerLicenseName = "Saved site";
            bool registered = false;
            string licenses = null;
            var running = new WhileRunning
            {
                Check = () =>
                {
                    // Evaluated while the service is running, between its start and stop.
                    registered = ServiceFactory.Get<EventAggregator>() != null && ServiceFactory.Get<NetworkLicenseValidatorService>() != null;
                    licenses = new NetworkServer().GetLicenses();
                }
            };
            // Console.In is swapped and restored in finally, so a failure cannot leave the reader
            // in place for other tests.
            TextReader input = Console.In;
            Console.SetIn(running);
            try
            {
                new QlmService().RunAsConsole(new string[0]);
            }
            finally
            {
                Console.SetIn(input);
            }

            Assert.True(registered);
            Assert.Contains("\"LicenseName\":\"Saved site\"", licenses);
            Assert.Contains("\"LicenseInstance\":" + instance, licenses);
            // Stopping the service removes both registrations.
            Assert.Null(ServiceFactory.Get<EventAggregator>());
            Assert.Null(ServiceFactory.Get<NetworkLicenseValidatorService>());
            Assert.Contains("Info QlmService started", log.Logs);
            // The restored instance fails its license check, which shows in the log as an error
            // that starts with the Invalid_License text and mentions "refused".
            Assert.Contains(log.Logs, l => l.StartsWith("Error " + Resources.Invalid_License) && l.Contains("refused"));
            Assert.Contains("Info QlmService stopped", log.Logs);
        }

        [Fact]
        public void NetworkServerOperationsManageInstancesBehindTheLicenseCheckAndReportToTheClient()
        {
            RegisterServices();
            var server = new NetworkServer();
            // The proxy records each call made on it as a string in calls, which is checked below
            // for the callbacks the server sends.
            var client = TestProxy.Create<IContextChannel>(out TestProxy calls, null, typeof(ILicenseServiceCallback));
            // RegisterForCallbacks takes the client's channel from OperationContext.Current, which
            // is cleared afterwards so it does not leak to other code on this thread.
            OperationContext.Current = new OperationContext(client);
            try
            {
                Assert.True(server.RegisterForCallbacks());
            }
            finally
            {
                OperationContext.Current = null;
            }

            // Instance indexes are handed out in sequence: after adding the first, the next index
            // is one higher.
            int first = server.GetNextServerLicenseIndex();
            Assert.Contains("\"LicenseInstance\":" + first, server.AddLicense(first));
            Assert.Equal(first + 1, server.GetNextServerLicenseIndex());
            server.AddLicense(first + 1);
            // ConnectLicense returns an empty string, yet it sends the client a log callback
            // carrying the index and the Invalid_License text at Error verbosity.
            Assert.Equal("", server.ConnectLicense(first));
            Assert.Contains(calls.Calls, c => c.StartsWith("LicenseLog:" + first + "|" + Resources.Invalid_License) && c.EndsWith("|" + (int)Verbosity.Error));
            Assert.Contains("\"LicenseInstance\":" + (first + 1), server.GetLicenses());

            int port = new NetworkLicenseValidatorService().GetAvailablePort();
            Assert.Equal("", server.ChangeLicenseProperty(first, "North", 9, port));
            string parameters = server.GetLicenseParams(first);
            Assert.Contains("\"LicenseName\":\"North\"", parameters);
            Assert.Contains("\"BorrowNumOfDays\":9", parameters);
            Assert.Contains("\"Port\":" + port, parameters);
            // A second instance cannot take a name that is already used.
            Assert.Equal(Resources.TheSameLicenseNamealreadyExists, server.ChangeLicenseProperty(first + 1, "North", 9, port));

            server.SetLicenseProxySettings(first, Json.Stringify(new ProxySettings { Host = "proxy", Port = 3128, IsHostSet = true }));
            ProxySettings proxy = Json.Parse<ProxySettings>(server.GetLicenseProxySettings(first));
            Assert.Equal("proxy:3128", proxy.Host + ":" + proxy.Port);
            // The proxy settings round-trip as JSON, and UseProxyServer comes back true.
            Assert.True(proxy.UseProxyServer);

            // A refused activation leaves the instance invalid with no features, but the key is
            // still stored in its details.
            Assert.Contains("refused", server.ActivateKey(first, "KEY-42"));
            Assert.False(server.IsLicenseValid(first));
            Assert.Equal("", server.GetLicenseFetures(first));
            Assert.Contains("\"ActivationKey\":\"KEY-42\"", server.GetLicenseDetails(first));
            Assert.Equal("Invalid license index: 999", server.ActivateKey(999, "KEY"));

            // Publishing an update event for the instance makes the server push a LicenseChanged
            // callback with its JSON.
            ServiceFactory.Get<EventAggregator>().SendMessage(new ServerEventUpdate(first));
            Assert.Contains(calls.Calls, c => c.StartsWith("LicenseChanged:") && c.Contains("\"LicenseName\":\"North\""));

            Assert.True(server.DeleteLicense(first));
            // The trailing comma keeps the check from matching another index that starts with the
            // same digits.
            Assert.DoesNotContain("\"LicenseInstance\":" + first + ",", server.GetLicenses());
            Assert.DoesNotContain(first, new NetworkLicenseValidatorService().GetServerLicenseIndexes());
            // Deleting an index that is already gone returns false, and Close leaves the license
            // list empty.
            Assert.False(server.DeleteLicense(first));
            server.Close();
            Assert.Equal("[]", server.GetLicenses());
        }

        /// <summary>
        /// A validator that stands for an already granted license of two seats.
        /// </summary>
        private static FloatingServer GrantedFloatingServer(out FloatingLicenseValidatorService floating)
        {
            RegisterServices();
            ServerNode[] offline = new ServerNode[0];
            // Answers by member name: property getters arrive as "get_" plus the property name,
            // and unknown members give null. StoreOfflineComputer keeps only offline nodes, which
            // GetOfflineComputers hands back, so ReadOfflineComputers can reload borrowed seats.
            ILicenseValidator granted = TestProxy.Create<ILicenseValidator>(out _, (name, args) =>
            {
                switch (name)
                {
                    case "get_Id": return 7;
                    case "get_ProductName": return "Valdetra RoadEng";
                    case "get_ProductVersion": return 12;
                    case "get_NumberOfLicenses": return 2;
                    case "get_BorrowNumOfDays": return 3;
                    case "get_ServerLicenseName": return "Site";
                    case "GetFeatures": return new[] { 4, 9 };
                    case "CreateTempLicenseKey": return "TEMP-" + args[0];
                    case "ActivateKey": return "ACT-" + args[0];
                    case "StoreOfflineComputer":
                        offline = ((IEnumerable<ServerNode>)args[0]).Where(n => n.Status == ServerNodeStatus.Offline).ToArray();
                        return null;
                    case "GetOfflineComputers": return offline;
                    case "IsMaintenancePlanActive": return true;
                    case "GetMaintenancePlanEndDate": return new DateTime(2030, 1, 1);
                    default: return null;
                }
            });
            floating = new FloatingLicenseValidatorService(granted);
            // Loads the stored offline nodes, which are none at this point, before the server is
            // built over the validator.
            floating.ReadOfflineComputers();
            return new FloatingServer(floating);
        }

        [Fact]
        public void FloatingServerActivatesValidatesAndReleasesNodesWithinTheSeats()
        {
            FloatingServer server = GrantedFloatingServer(out FloatingLicenseValidatorService floating);
            Func<string, string, string, object[]> activate = (app, name, version) =>
                server.ActivateNode(Payload("Valdetra RoadEng", version, app, name, "id-" + name, "10.0.0." + name.Length));

            Assert.True((bool)activate("RoadEng", "PC1", "12")[0]);
            // A second application on the same computer, even with version 11, registers without
            // taking a second seat.
            object[] secondApp = activate("Terrain", "PC1", "11");
            Assert.True((bool)secondApp[0], (string)secondApp[1]);
            Assert.StartsWith("Registration was successful for Terrain", (string)secondApp[1]);
            Assert.True((bool)activate("RoadEng", "PC02", "12")[0]);
            // With two seats taken by PC1 and PC02, a third computer is refused and told to close.
            Assert.Equal(new object[] { false, Resources.No_more_seat_is_available, (int)RequireAction.CloseClient }, activate("RoadEng", "PC003", "12"));
            Assert.Equal(new object[] { false, Resources.Mismatch_Product, 0 },
                server.ActivateNode(Payload("Other", "12", "RoadEng", "PC4", "id-4", "10.0.0.4")));
            Assert.False((bool)activate("RoadEng", "PC003", "13")[0]);
            Assert.Equal(new object[] { false, Resources.Node_information_is_invalid, (int)RequireAction.CloseClient }, activate("RoadEng", "", "12"));
            // A payload with too few fields is reported as invalid data with a Shutdown action.
            Assert.Equal(new object[] { false, "Invalid data", (int)RequireAction.Shutdown }, server.ActivateNode(Payload("Valdetra RoadEng", "12")));
            Assert.Equal(new object[] { false, Resources.DecryptionError, (int)RequireAction.None },
                server.ActivateNode(StringCipher.Encrypt("Valdetra RoadEng|12|RoadEng|PC5|id-5|10.0.0.5", "another secret")));
            Assert.Equal(2, floating.ActiveNodes);
            Assert.Equal(0, floating.AvailableNodes);

            // Validation looks a node up by name, id and address; an unregistered computer is not
            // found.
            Assert.Equal(new object[] { true, "" }, server.ValidateLicense(Payload("PC1", "id-PC1", "10.0.0.3")));
            Assert.Equal(new object[] { false, Resources.Could_not_find_Node }, server.ValidateLicense(Payload("PC003", "id-PC003", "10.0.0.5")));
            server.ValidateConnection(Payload("RoadEng", "PC1", "id-PC1", "10.0.0.3"));
            // Features come back encrypted, and decrypting them with the same key gives the
            // comma-joined list.
            Assert.Equal("4,9", StringCipher.DecryptArray(server.GetFeatures(), Secret).Single());
            Assert.True(server.IsMaintenancePlanActive());
            Assert.Equal("Site", server.TestConnection());

            // Releasing one of PC1's two applications keeps its seat; releasing the last one frees
            // it, which lets PC003 activate.
            Assert.True((bool)server.ReleaseNode(Payload("Terrain", "PC1", "id-PC1", "10.0.0.3"))[0]);
            Assert.Equal(2, floating.ActiveNodes);
            Assert.True((bool)server.ReleaseNode(Payload("RoadEng", "PC1", "id-PC1", "10.0.0.3"))[0]);
            Assert.Equal(1, floating.AvailableNodes);
            Assert.True((bool)activate("RoadEng", "PC003", "12")[0]);
            Assert.False((bool)server.ReleaseNode(Payload("RoadEng", "PC9", "id-PC9", "10.0.0.3"))[0]);
            Assert.Equal(new object[] { false, "Invalid data" }, server.ReleaseNode(Payload("RoadEng")));
        }

        [Fact]
        public void ConnectRegistersThisComputerWithTheFloatingServerAsANetworkLicense()
        {
            FloatingServer server = GrantedFloatingServer(out FloatingLicenseValidatorService floating);
            int port = new NetworkLicenseValidatorService().GetAvailablePort();
            // Hosts the server instance on a free local port over net.tcp with no security and
            // reliable sessions enabled. The host is closed in finally so the port is released.
            var host = new ServiceHost(server, new Uri("net.tcp://localhost:" + port + "/FloatingService"));
            host.AddServiceEndpoint(typeof(IFloatingService), new NetTcpBinding(SecurityMode.None, true), "tcp");
            host.Open();
            try
            {
                ILicenseValidator validator = new LicenseValidatorService().CreateInstance();
                validator.Init(Constants.CurrentRoadEngVersion);

                Assert.True(validator.Connect("localhost", port), validator.ErrorMessage);
                Assert.True(validator.IsLicenseValid);
                Assert.Equal(Valdetra.QLM.Core.LicenseTypes.Network, validator.QlmLicenseType);
                Assert.Equal(new[] { 4, 9 }, validator.GetFeatures());
                // The connection registers exactly one node, named after this machine.
                Assert.Equal(Environment.MachineName, floating.Nodes.Single().ComputerName);
                Assert.True(validator.VerifyLicense());
                Assert.True(validator.IsMaintenancePlanActive());

                // Closing the validator removes its node from the server and leaves the client
                // license invalid.
                validator.Close();
                Assert.Empty(floating.Nodes);
                Assert.False(validator.IsLicenseValid);
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void FloatingServerLendsASeatOfflineAndTakesItBack()
        {
            FloatingServer server = GrantedFloatingServer(out FloatingLicenseValidatorService floating);
            server.ActivateNode(Payload("Valdetra RoadEng", "12", "RoadEng", "PC2", "id-2", "10.0.0.2"));

            // The borrow payload holds name, id and address. The fake validator builds the
            // temporary key from the 3 borrow days and the activation from that key, and the
            // fourth value is the maintenance end date as text.
            object[] borrowed = server.BorrowLicense(Payload("PC2", "id-2", "10.0.0.2"));
            Assert.Equal(new object[] { true, "TEMP-3", "ACT-TEMP-3", new DateTime(2030, 1, 1).ToString() }, borrowed);
            Assert.Equal(ServerNodeStatus.Offline, floating.Nodes.Single().Status);
            Assert.Equal(1, floating.OfflineNodes);
            Assert.Equal(0, floating.ActiveNodes);
            // An offline node fails validation and cannot borrow a second time.
            Assert.Equal(new object[] { false, Resources.Node_is_offline }, server.ValidateLicense(Payload("PC2", "id-2", "10.0.0.2")));
            Assert.Equal(new object[] { false, Resources.Please_return_the_borrowed_license }, server.BorrowLicense(Payload("PC2", "id-2", "10.0.0.2")));

            // Re-reading the stored offline computers keeps the single borrowed node.
            floating.ReadOfflineComputers();
            Assert.Equal(1, floating.OfflineNodes);

            // Returning takes the activation key followed by the node's name, id and address;
            // afterwards no nodes are left and both seats are free.
            object[] returned = server.ReturnLicense(Payload("ACT-TEMP-3", "PC2", "id-2", "10.0.0.2"));
            Assert.Equal(new object[] { true, string.Format(Resources.License_was_successful_returned_for_0, "PC2") }, returned);
            Assert.Empty(floating.Nodes);
            Assert.Equal(0, floating.OfflineNodes);
            Assert.Equal(2, floating.AvailableNodes);
        }
    }
}
