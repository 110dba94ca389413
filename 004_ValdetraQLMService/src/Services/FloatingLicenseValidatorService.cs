/*
 * Hosts a WCF net.tcp floating-license server and tracks the client machines (ServerNode entries)
 * that hold seats. Start opens a ServiceHost around a FloatingServer that is given this instance,
 * then launches a background loop that releases applications which stopped checking in.
 * RegisterNode, ReleaseNode, BorrowLicense and ReturnLicense move nodes between active and offline
 * (borrowed) states. They keep the ActiveNodes and OfflineNodes counters in step with the shared
 * Nodes collection and persist offline nodes through the license validator. Changes are published
 * through the event aggregator as log and update messages tagged with the validator's Id, and Stop
 * sets a flag that makes the public operations refuse work.
 */
namespace Valdetra.QLM.Service.Services
{
    using Common;
    using Common.Data;
    using Common.Events;
    using QLM.Core.Abstract;
    using QLM.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Discovery;
    using System.Threading;
    using System.Threading.Tasks;
    using Common.Helpers;
    using Common.Properties;
    using Common.Services;
    using Helpers;

    internal class FloatingLicenseValidatorService : IDisposable
    {
        private readonly NetworkLicenseValidatorService licenseValidatorService;
        private readonly EventAggregator eventAggregator;
        private readonly ILicenseValidator licenseValidator;
        /// <summary>
        /// The monitoring loop releases an application once its last check-in time is older than
        /// this.
        /// </summary>
        private readonly TimeSpan minLastCheckInDuration = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Created anew on each successful Start. The monitoring task disposes it and sets it to
        /// null when it exits on cancellation.
        /// </summary>
        private CancellationTokenSource nodeMonitoringTokenSource;
        private ServiceHost serviceHost;
        /// <summary>
        /// Set by Stop and cleared by Start. While it is true, registration, release, borrow,
        /// return, validation, temp-key and offline-list requests do nothing or return false.
        /// </summary>
        private bool isStop = false;

        /// <summary>
        /// Shared between incoming WCF calls and the monitoring task. Entries with Offline status
        /// are borrowed seats; the rest count as active.
        /// </summary>
        public SynchronizedCollection<ServerNode> Nodes { get; set; }

        /// <summary>
        /// Seats still free: for example, 10 floating seats with 2 offline and 5 active nodes leave
        /// 3. Init sets FloatingSeats to zero, and ReadOfflineComputers copies the licensed count
        /// into it, so until then no new node can register.
        /// </summary>
        public int AvailableNodes => FloatingSeats - OfflineNodes - ActiveNodes;

        public int ActiveNodes { get; private set; }

        public int OfflineNodes { get; private set; }

        public int FloatingSeats { get; private set; }

        /// <summary>
        /// Resolves the NetworkLicenseValidatorService and EventAggregator from ServiceFactory, so
        /// both must already be registered. QlmService.Init registers them before the server is
        /// built.
        /// </summary>
        public FloatingLicenseValidatorService(ILicenseValidator licenseValidator)
        {
            this.licenseValidatorService = ServiceFactory.Get<NetworkLicenseValidatorService>();
            this.eventAggregator = ServiceFactory.Get<EventAggregator>();
            this.licenseValidator = licenseValidator;
            this.Nodes = new SynchronizedCollection<ServerNode>();
        }

        public bool IsMaintenancePlanActive()
        {
            return licenseValidator.IsMaintenancePlanActive();
        }

        public DateTime GetMaintenancePlanRenewalDate()
        {
            return licenseValidator.GetMaintenancePlanEndDate();
        }

        /// <summary>
        /// Resets all three counters, stops a host left from an earlier run, then starts again. The
        /// result is whether the WCF host opened.
        /// </summary>
        public bool Init()
        {
            ActiveNodes = 0;
            OfflineNodes = 0;
            FloatingSeats = 0;
            if (serviceHost != null)
            {
                Stop();
            }
            return Start();
        }

        public void Stop()
        {
            if (nodeMonitoringTokenSource != null)
            {
                // Cancelling wakes the monitoring task's delay or checks with an
                // OperationCanceledException, which makes that task end its loop.
                nodeMonitoringTokenSource.Cancel(true);
            }

            isStop = true;
            if (serviceHost != null)
            {
                OnLog(Resources.Stopping_service);
                serviceHost.CloseChannel();
                // Nodes is left untouched while the active count drops to zero.
                ActiveNodes = 0;
            }
        }

        /// <summary>
        /// Monitoring begins only if the host opened, and each run gets its own token source.
        /// </summary>
        public bool Start()
        {
            isStop = false;
            bool success = StartFloatingServer();
            if (success)
            {
                nodeMonitoringTokenSource = new CancellationTokenSource();
                StartNodeMonitoring(nodeMonitoringTokenSource.Token);
                OnLog("License Server for " + GetLicenseName() + " is running");
            }
            return success;
        }

        private bool StartFloatingServer()
        {
            try
            {
                int port = licenseValidator.ServerPort;
                Uri baseAddress = new Uri(string.Format("net.tcp://{0}:{1}/FloatingService", Environment.MachineName, port));

                serviceHost = new ServiceHost(new FloatingServer(this), new Uri[] { baseAddress });
                // Buffers, message size and reader quotas share one limit of 67108864 bytes. Under
                // SecurityMode.None WCF applies no transport or message security, so the
                // credential settings inside Security are not used. The reliable session's
                // 20-minute inactivity timeout matches ReceiveTimeout.
                NetTcpBinding tcpBinding = new NetTcpBinding
                {
                    MaxBufferSize = 67108864,
                    MaxReceivedMessageSize = 67108864,
                    MaxBufferPoolSize = 67108864,
                    TransferMode = TransferMode.Buffered,

                    CloseTimeout = TimeSpan.FromSeconds(30),
                    OpenTimeout = TimeSpan.FromSeconds(30),
                    ReceiveTimeout = TimeSpan.FromMinutes(20),
                    SendTimeout = TimeSpan.FromMinutes(1),
                    MaxConnections = 1000,
                    // Set the name of the security mode used
                    Security =
                    {
                        Mode = SecurityMode.None,
                        Transport =
                        {
                            ClientCredentialType = TcpClientCredentialType.Windows,
                            ProtectionLevel = System.Net.Security.ProtectionLevel.None,
                        },
                        Message =
                        {
                            ClientCredentialType = MessageCredentialType.None,
                        },
                    },
                    // Set various other properties that influence
                    // message size, sessions, etc....
                    ReaderQuotas =
                    {
                        MaxArrayLength = 67108864,
                        MaxBytesPerRead = 67108864,
                        MaxStringContentLength = 67108864,
                    },
                    ReliableSession =
                    {
                        Enabled = true,
                        InactivityTimeout = TimeSpan.FromMinutes(20)
                    }
                };
                // The discovery behavior together with the UDP discovery endpoint lets clients
                // locate this service with WS-Discovery probes on the local network, without
                // knowing its address.
                serviceHost.Description.Behaviors.Add(new ServiceDiscoveryBehavior());
                serviceHost.AddServiceEndpoint(new UdpDiscoveryEndpoint());
                serviceHost.AddServiceEndpoint(typeof(IFloatingService), tcpBinding, "tcp");
                serviceHost.Open();
                var uris = string.Join(",", serviceHost.BaseAddresses.Select(b => b.AbsoluteUri));
                OnLog("The service is ready at " + uris);
            }
            catch (Exception e)
            {
                // Any failure while building or opening the host is logged and returned as false,
                // and Start then skips monitoring.
                OnLog(Resources.ServerUnableToStart + ": " + e.Message, Verbosity.Error);
                return false;
            }

            // Removing before adding keeps at most one Faulted subscription on this host.
            serviceHost.Faulted -= ServiceHost_Faulted;
            serviceHost.Faulted += ServiceHost_Faulted;

            return true;
        }

        /// <summary>
        /// A faulted host is recovered by a full stop-and-start cycle that builds a new
        /// ServiceHost.
        /// </summary>
        private void ServiceHost_Faulted(object sender, EventArgs e)
        {
            OnLog(Resources.Server_Faulted__Restarting_server);
            ResetConnection();
        }

        internal void ResetConnection()
        {
            OnLog(Resources.Reseting_connection_server);
            Stop();
            Start();
        }

        /// <summary>
        /// Checks run in order: stopped, product name, product version, node validity, then either
        /// the new-node path (needs a free seat) or the existing-node path. requireAction tells the
        /// client whether to close itself or the application. Each path that returns true also
        /// refreshes the application's check-in time through ValidateNode and raises an update.
        /// </summary>
        public bool RegisterNode(string productName, int productversion, string appName, ServerNode node, out RequireAction requireAction, out string msg)
        {
            requireAction = RequireAction.None;
            if (this.isStop)
            {
                msg = Resources.Server_was_stopped;
                OnLog(msg);
                return false;
            }

            var validProductName = licenseValidator.ProductName;
            // string.Equals here is an ordinal, case-sensitive comparison.
            if (!validProductName.Equals(productName))
            {
                msg = Resources.Mismatch_Product;
                OnLog(msg);
                return false;
            }

            var licProductVersion = licenseValidator.ProductVersion;
            // The server's licensed version must be at least the one requested: with a license
            // version of 3, a client asking for 4 is refused and a client asking for 2 is
            // accepted.
            if (licProductVersion < productversion)
            {
                msg = string.Format(Resources.Server_Product_version_is_not_compatible_with_the_requested_one, licProductVersion, productversion);
                OnLog(msg);
                return false;
            }

            if (!node.IsValid())
            {
                requireAction = RequireAction.CloseClient;
                msg = Resources.Node_information_is_invalid;
                OnLog(msg);
                return false;
            }

            // FindNode matches through ServerNode.Equals, so what counts as the same machine
            // depends on that type's equality.
            var item = FindNode(node);
            if (item == null)
            {
                // A node not yet listed can only join while AvailableNodes is nonzero.
                if (AvailableNodes == 0)
                {
                    requireAction = RequireAction.CloseClient;
                    msg = Resources.No_more_seat_is_available;
                    OnLog(msg);
                    return false;
                }
                Nodes.Add(node);
                ActiveNodes += 1;
                msg = string.Format(Resources.Registration_was_successful_for_0, node.ComputerName);
                OnLog(msg);
                // Link the application to node.
                ValidateNode(appName, node);
                OnUpdated();
                return true;
            }

            // A node that has borrowed a license must return it before it can register again.
            if (item.Status == ServerNodeStatus.Offline)
            {
                requireAction = RequireAction.CloseApplication;
                msg = string.Format(Resources.Please_return_the_borrowed_licenses_first, node.ComputerName);
                return false;
            }

            requireAction = RequireAction.None;
            // Records or refreshes the application's timestamp on the incoming node object.
            // ValidateNode below then refreshes the entry held in Nodes.
            if (!node.Applications.ContainsKey(appName))
            {
                if (!node.Applications.TryAdd(appName, DateTime.Now))
                {
                    this.OnLog("Unable to add application " + appName, Verbosity.Debug);
                }
                msg = string.Format(Resources.Registration_was_successful_for_0_1, appName, 1, node.ComputerName);
            }
            else
            {
                node.Applications[appName] = DateTime.Now;
                msg = string.Format(Resources.is_already_active, node.ComputerName);
            }
            ValidateNode(appName, node);
            OnUpdated();
            OnLog(msg);
            return true;
        }

        /// <summary>
        /// With fewer than two applications on the stored node, the whole node is removed and its
        /// seat freed, whatever appName is. Otherwise only the named application is dropped and the
        /// node keeps its seat. For example, a node running A and B keeps its seat after A is
        /// released and loses it when B is released next. ReturnLicense relies on the first case by
        /// passing an empty name.
        /// </summary>
        public bool ReleaseNode(string appName, ServerNode node, out string msg)
        {
            if (this.isStop)
            {
                msg = Resources.Server_was_stopped;
                OnLog(msg);
                return false;
            }

            if (!node.IsValid())
            {
                msg = string.Format(Resources.Node_information_is_invalid_0, node);
                OnLog(msg);
                return false;
            }

            var item = FindNode(node);

            if (item != null)
            {
                // Borrowed nodes cannot be released here; ReturnLicense switches them back to
                // Online before it calls this method.
                if (item.Status == ServerNodeStatus.Offline)
                {
                    msg = string.Format(Resources.Node_is_in_the_offline_list, node.ComputerName);
                    OnLog(msg);
                    return false;
                }
                if (item.Applications.Count < 2)
                {
                    Nodes.Remove(node);
                    ActiveNodes -= 1;
                }
                else
                {
                    if (item.Applications.ContainsKey(appName))
                    {
                        DateTime dt;
                        if (!item.Applications.TryRemove(appName, out dt))
                        {
                            this.OnLog("Unable to remove application " + appName, Verbosity.Debug);
                        }
                    }
                }
                msg = string.Format(Resources.Release_was_successful_for_0, node.ComputerName);
                OnLog(msg);
                OnUpdated();
                return true;
            }
            msg = string.Format(Resources.Could_not_find_0, node.ComputerName);
            OnLog(msg);
            return false;
        }

        /// <summary>
        /// Turns an active node into an offline one for BorrowNumOfDays. On success, result holds
        /// the temporary key, the activation key and the maintenance end date, in that order.
        /// </summary>
        public bool BorrowLicense(ServerNode node,out string[] result, out string msg)
        {
            result = null;
            if (this.isStop)
            {
                msg = Resources.Server_was_stopped;
                return false;
            }

            if (!node.IsValid())
            {
                msg = Resources.Node_information_is_invalid;
                OnLog(msg);
                return false;
            }

            try
            {
                string localIpAddress;
                licenseValidatorService.GetLocalIpAddress(out localIpAddress);
                OnLog("Checking IP address to borrow a license: " + node.IpAddress + " - "+ localIpAddress);
                // The exact string match stops a client on the server's own address from
                // borrowing.
                if (node.IpAddress.Equals(localIpAddress))
                {
                    msg = Resources.License_borrowing_is_not_possible_from_the_same_computer;
                    return false;
                }

            }
            catch (Exception e)
            {
                msg = string.Format(Resources.Unable_to_detect_local_IP_address_0, e.Message);
                return false;
            }    

          

            var item = FindNode(node);
            if (item != null)
            {
                if (item.Status == ServerNodeStatus.Offline)
                {
                    msg = Resources.Please_return_the_borrowed_license;
                    return false;
                }
                string tempKey;
                // The temporary key is activated for the stored node's Id and ComputerName. With
                // BorrowNumOfDays set to 7, ExpiryDate becomes now plus 7 days.
                if (GenerateTempKey(node, licenseValidator.BorrowNumOfDays, out tempKey))
                {
                    string activationKey;
                    try
                    {
                        activationKey = licenseValidator.ActivateKey(tempKey, item.Id, item.ComputerName);
                    }
                    catch (Exception ex)
                    {
                        msg = ex.Message;
                        return false;
                    }
                    item.ExpiryDate = DateTime.Now + TimeSpan.FromDays(licenseValidator.BorrowNumOfDays);
                    item.Status = ServerNodeStatus.Offline;
                    try
                    {
                        // The whole Nodes list is persisted, so the stored offline list is what
                        // ReadOfflineComputers reloads later. If storing fails, the node's status
                        // goes back to Online and the counters are left unchanged.
                        licenseValidator.StoreOfflineComputer(Nodes);
                    }
                    catch (Exception ex)
                    {
                        msg = ex.Message;
                        item.Status = ServerNodeStatus.Online;
                        return false;
                    }
                    // The seat moves from the active count to the offline count, so AvailableNodes
                    // stays the same. For example, with 10 seats, 3 active and 1 offline, the
                    // result is 2 active and 2 offline, leaving 6 free either way.
                    ActiveNodes -= 1;
                    OfflineNodes += 1;
                    var renewalDate = licenseValidator.GetMaintenancePlanEndDate();
                    // DateTime.ToString uses the current culture's format.
                    result = new[] { tempKey, activationKey, renewalDate.ToString() };
                    msg = "License was successfully borrowed for " + node.ComputerName;
                    OnLog(msg);
                    OnUpdated();
                    return true;
                }

                msg = string.Format(Resources.Could_not_generate_temp_key_for_0, node.ComputerName);
                OnLog(msg);
                return false;
            }

            msg = string.Format(Resources.Could_not_find_0, node.ComputerName);
            OnLog(msg);
            return false;
        }

        /// <summary>
        /// Reverses a borrow. An already-online node succeeds with a message and changes nothing.
        /// For an offline node, the status is set to Online and persisted, with a rollback if
        /// storing fails. The activation key is then deleted, and a failure there is only logged.
        /// </summary>
        public bool ReturnLicense(string activationKey, ServerNode node, out string msg)
        {
            if (this.isStop)
            {
                msg = Resources.Server_was_stopped;
                return false;
            }

            if (!node.IsValid())
            {
                msg = Resources.Node_information_is_invalid;
                OnLog(msg);
                return false;
            }

            var item = FindNode(node);
            if (item != null)
            {
                if (item.Status == ServerNodeStatus.Online)
                {
                    msg = Resources.There_is_not_license_to_return;
                    return true;
                }
                item.Status = ServerNodeStatus.Online;
                try
                {
                    licenseValidator.StoreOfflineComputer(Nodes);
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    item.Status = ServerNodeStatus.Offline;
                    return false;
                }

                try
                {
                    licenseValidator.DeleteActivationKey(activationKey, node.ComputerName, node.Id);
                }
                catch (Exception ex)
                {
                    this.OnLog("[Exception][Delete Activation Key]: " + ex.Message, Verbosity.Debug);
                }
                
                // The counters move back before ReleaseNode, which then decrements ActiveNodes
                // when it removes the node. For example, 3 active and 1 offline become 4 and 0,
                // then 3 and 0 after the release.
                OfflineNodes -= 1;
                ActiveNodes += 1;
                if(!ReleaseNode("",node, out msg))
                    return false;
                msg = string.Format(Resources.License_was_successful_returned_for_0, node.ComputerName);
                OnLog(msg);
                OnUpdated();
                return true;
            }

            // An unknown node still has its activation key deleted and is reported as returned.
            // This covers the case where ReadOfflineComputers has already dropped its expired
            // entry.
            OnLog("ReturnLicense: CurrentNode is null");


            try
            {
                licenseValidator.DeleteActivationKey(activationKey, node.ComputerName, node.Id);
            }
            catch (Exception ex)
            {
                this.OnLog("[Exception][Delete Activation Key]: " + ex.Message, Verbosity.Debug);
            }
            msg = string.Format(Resources.License_was_successful_returned_for_0, node.ComputerName);
            OnLog(msg);
            return true;
        }

        /// <summary>
        /// Succeeds only for a valid node that is present in Nodes and online; the message is then
        /// empty.
        /// </summary>
        public bool ValidateLicense(ServerNode node, out string msg)
        {
            if (this.isStop)
            {
                msg = Resources.Server_was_stopped;
                return false;
            }

            if (!node.IsValid() || !Nodes.Contains(node))
            {
                msg = Resources.Could_not_find_Node;
                OnLog(msg);
                return false;
            }
            var item = FindNode(node);
            if (item == null)
            {
                msg = Resources.Invalid_License;
                return false;
            }
            if (item.Status == ServerNodeStatus.Offline)
            {
                msg = Resources.Node_is_offline;
                return false;
            }
            msg = "";
            return true;
        }

        /// <summary>
        /// Refreshes the application's check-in time on the stored node. The monitoring loop
        /// compares this timestamp against minLastCheckInDuration. The call does nothing when the
        /// server is stopped or the node is unknown or offline.
        /// </summary>
        public void ValidateNode(string appName, ServerNode node)
        {
            if (this.isStop)
            {
                return;
            }

            if (!node.IsValid() || !Nodes.Contains(node))
            {
                return;
            }
            var item = FindNode(node);
            if (item != null)
            {
                if (item.Status == ServerNodeStatus.Offline)
                {
                    return;
                }
                if (item.Applications.ContainsKey(appName))
                {
                    item.Applications[appName] = DateTime.Now;
                }
                else
                {
                    if (!item.Applications.TryAdd(appName, DateTime.Now))
                    {
                        this.OnLog("Unable to add application " + appName, Verbosity.Debug);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the validator has no feature list; otherwise the features are joined
        /// with commas, for example ["A","B"] gives "A,B".
        /// </summary>
        public string GetFeatures()
        {
            var features = licenseValidator.GetFeatures();
            if (features == null)
            {
                return null;
            }
            return string.Join(",", features);
        }

        /// <summary>
        /// On any failure, tempKey stays empty, the error is logged and false is returned.
        /// </summary>
        public bool GenerateTempKey(ServerNode node, int numOfDays, out string tempKey)
        {
            tempKey = string.Empty;

            if (this.isStop)
            {
                return false;
            }

            try
            {
                tempKey = licenseValidator.CreateTempLicenseKey(numOfDays);
                return true;
            }
            catch (Exception ex)
            {
                OnLog(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the offline part of Nodes from the stored list, keeping only entries whose
        /// ExpiryDate is still ahead. It then refreshes FloatingSeats from the license.
        /// </summary>
        public void ReadOfflineComputers()
        {
            OnLog("Start ReadOfflineComputers", Verbosity.Debug);
            if (this.isStop)
            {
                return;
            }

            try
            {
                var items = licenseValidator.GetOfflineComputers();
                if (items != null)
                {
                    var items1 = new List<ServerNode>();
                    foreach (var item in items)
                    {
                        // For example, 3 stored entries with 1 expired leave 2. OfflineNodes
                        // becomes 2, and since 3 differs from 2 the store is rewritten below.
                        if (item.ExpiryDate > DateTime.Now)
                        {
                            items1.Add(item);
                        }
                    }

                    // All current offline entries are removed first, so the stored list alone
                    // decides which nodes are offline.
                    foreach (var onlineNode in Nodes.Where(n => n.Status == ServerNodeStatus.Offline).ToList())
                    {
                        Nodes.Remove(onlineNode);
                    }
                    OfflineNodes = 0;
                    foreach (var item in items1)
                    {
                        var node = FindNode(item);
                        if (node == null)
                        {
                            Nodes.Add(item);
                        }
                        else
                        {
                            // A match here must be an online entry, since offline ones were just
                            // removed. It is switched to Offline and taken out of the active
                            // count.
                            ActiveNodes -= 1;
                            node.Status = ServerNodeStatus.Offline;
                        }
                        OfflineNodes += 1;
                    }

                    if (items.Length != items1.Count)
                    {
                        OnLog(string.Format("[ReadOfflineComputers] Stored offline list: {0}", items1.Count));
                        licenseValidator.StoreOfflineComputer(Nodes);
                    }
                    OnUpdated();
                }
            }
            catch (Exception ex)
            {
                OnLog(ex.ToString());
            }
            #region License information

            // This runs even when reading the stored list threw, but not when the server is
            // stopped. A zero or missing count leaves the previous seat number in place.
            if (licenseValidator?.NumberOfLicenses > 0)
            {
                FloatingSeats = licenseValidator.NumberOfLicenses;
            }

            #endregion
        }

        public string GetLicenseName()
        {
            return licenseValidator.ServerLicenseName;
        }

        /// <summary>
        /// Every 30 seconds, scans the online nodes and releases each application whose last
        /// check-in is older than minLastCheckInDuration. Passing ct to Task.Run also keeps the
        /// task from starting if cancellation came first.
        /// </summary>
        private void StartNodeMonitoring(CancellationToken ct)
        {
            Task.Run(async () =>
            {
                OnLog("StartNodeMonitoring", Verbosity.Debug);
                while (true)
                {
                    try
                    {
                        for (var i = 0; i < Nodes.Count; i++)
                        {
                            if (ct.IsCancellationRequested)
                            {
                                // ThrowIfCancellationRequested, like the cancelled Task.Delay,
                                // raises an OperationCanceledException that ends the loop below.
                                ct.ThrowIfCancellationRequested();
                            }
                            var node = Nodes[i];
                            if(node == null)
                            {
                                continue;
                            }

                            if (node.Status == ServerNodeStatus.Offline)
                            {
                                continue;
                            }
                            try
                            {
                                for (var j = 0; j < node.Applications.Count; j++)
                                {
                                    if (ct.IsCancellationRequested)
                                    {
                                        ct.ThrowIfCancellationRequested();
                                    }

                                    // ElementAt walks the Applications enumeration up to position
                                    // j on every pass.
                                    var item = node.Applications.ElementAt(j);
                                    if (DateTime.Now - item.Value > minLastCheckInDuration)
                                    {
                                        OnLog(string.Format("Last Validation for {0} time was: {1}", node.ComputerName, item.Value));
                                        // With a 60-second limit and a 30-second pause between
                                        // scans, an application that stops checking in is released
                                        // after roughly 60 to 90 seconds.
                                        ReleaseNode(item.Key, node, out var msg);
                                        // Steps the node index back so that slot is scanned again,
                                        // because the release may have removed this node and
                                        // shifted the next one into its place.
                                        i--;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                this.OnLog(string.Format("[Exception][StartNodeMonitoring 1]: {0}", ex), Verbosity.Debug);
                            }
                        }
                        await Task.Delay(TimeSpan.FromSeconds(30), ct);
                    }
                    catch (OperationCanceledException)
                    {
                        // Cancellation is the only way out of the loop, and clearing the field
                        // means a later Stop does not cancel a disposed source.
                        nodeMonitoringTokenSource.Dispose();
                        nodeMonitoringTokenSource = null;
                        break;
                    }
                    catch (Exception ex)
                    {
                        // An exception outside the per-node handler skips the delay, so the next
                        // scan starts at once.
                        this.OnLog(string.Format("[Exception][StartNodeMonitoring 2]: {0}", ex), Verbosity.Debug);
                    }
                }
                OnLog("Exit StartNodeMonitoring", Verbosity.Debug);
            }, ct);
        }

        /// <summary>
        /// Returns the first entry equal to the given node under ServerNode.Equals, or null when
        /// none matches.
        /// </summary>
        private ServerNode FindNode(ServerNode node)
        {
            return Nodes.FirstOrDefault(n => n.Equals(node));
        }

        /// <summary>
        /// Log messages default to Warning verbosity and carry the validator's Id, as do the update
        /// messages sent by OnUpdated.
        /// </summary>
        internal void OnLog(string msg, Verbosity verbosity = Verbosity.Warning)
        {
            eventAggregator.SendMessage(new ServerEventLog(licenseValidator.Id, msg, verbosity));
        }

        private void OnUpdated()
        {
            eventAggregator.SendMessage(new ServerEventUpdate(licenseValidator.Id));
        }

        /// <summary>
        /// Disposing only stops the server; the monitoring task disposes its own token source when
        /// it exits.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }
    }
}
