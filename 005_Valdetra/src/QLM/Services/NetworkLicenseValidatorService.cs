/*
 * Keeps the license instances of the network license server. Each instance n has its own
 * validator and its settings in ServerLicense{n}.ini of the QLM settings folder
 * (CommonApplicationData\Valdetra\QLM); an instance exists while its settings file does. It also
 * finds a free port for a new instance and this machine's IPv4 address.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Valdetra.Common.Helpers;
using Valdetra.QLM.Core;
using Valdetra.QLM.Core.Abstract;

namespace Valdetra.QLM.Services
{
    public class NetworkLicenseValidatorService
    {
        public static readonly string SettingsFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Valdetra", "QLM");

        private const string InstanceFilePrefix = "ServerLicense";

        public ILicenseValidator CreateInstance(int instance)
        {
            return new LicenseValidator(instance, GetSettingsPath(instance));
        }

        public IEnumerable<int> GetServerLicenseIndexes()
        {
            if (!Directory.Exists(SettingsFolder))
                return new int[0];

            return Directory.GetFiles(SettingsFolder, InstanceFilePrefix + "*.ini")
                .Select(f => Path.GetFileNameWithoutExtension(f).Substring(InstanceFilePrefix.Length))
                .Select(n => int.TryParse(n, out int instance) ? instance : -1)
                .Where(instance => instance > 0)
                .OrderBy(instance => instance)
                .ToList();
        }

        public int GetNextServerLicenseIndex()
        {
            return GetServerLicenseIndexes().DefaultIfEmpty(0).Max() + 1;
        }

        public void DeleteLicenseServer(int instance)
        {
            File.Delete(GetSettingsPath(instance));
        }

        public bool LicenseNameExist(string name)
        {
            return GetServerLicenseIndexes().Any(i => ReadSetting(i, LicenseValidator.ServerLicenseNameKey) == name);
        }

        /// <summary>
        /// A port the system hands out as free that no instance is set to use.
        /// </summary>
        public int GetAvailablePort()
        {
            var used = new HashSet<string>(GetServerLicenseIndexes().Select(i => ReadSetting(i, LicenseValidator.ServerPortKey)));
            while (true)
            {
                var listener = new TcpListener(IPAddress.Any, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                if (!used.Contains(port.ToString()))
                    return port;
            }
        }

        /// <summary>
        /// The first IPv4 address of a working network interface other than the loopback; throws
        /// when there is none.
        /// </summary>
        public void GetLocalIpAddress(out string ipAddress)
        {
            ipAddress = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .First(a => a.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a.Address))
                .Address.ToString();
        }

        private static string GetSettingsPath(int instance)
        {
            return Path.Combine(SettingsFolder, InstanceFilePrefix + instance + ".ini");
        }

        private static string ReadSetting(int instance, string key)
        {
            return new IniFile(GetSettingsPath(instance)).Read(key, LicenseValidator.SettingsSection);
        }
    }
}
