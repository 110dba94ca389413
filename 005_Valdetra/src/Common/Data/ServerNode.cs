/*
 * Describes a connected computer by name, id and IP address, with an online status that raises a
 * change notification and a concurrent map of string keys to times. Two nodes count as equal when
 * both Id and ComputerName match, and the hash code is built from the same two fields. This lets
 * nodes serve as set or dictionary keys no matter which address they report from.
 */
using System;
using System.Collections.Concurrent;
using Valdetra.Common.Helpers;

namespace Valdetra.Common.Data
{
    public enum ServerNodeStatus { Online, Offline }
    public class ServerNode : Notifier, IEquatable<ServerNode>
    {
        public string ComputerName { get; set; }
        public string IpAddress { get; set; }
        public string Id { get; set; }
        
        private ServerNodeStatus status;
        public ServerNodeStatus Status
        {
            get => status;
            set
            {
                status = value;
                OnPropertyChanged("Status");
            }
        }

        public DateTime RegisterDate { get; set; } = DateTime.MinValue;
        public DateTime ExpiryDate { get; set; } = DateTime.MinValue;

        /// <summary>
        /// This is a ConcurrentDictionary, so several threads can add or update entries without
        /// extra locking.
        /// </summary>
        public ConcurrentDictionary<string, DateTime> Applications { get; } = new ConcurrentDictionary<string, DateTime>();
 
        // Constructor
        public ServerNode(string computerName, string computerId, string ipAddress)
        {
            this.ComputerName = computerName;
            this.IpAddress = ipAddress;
            this.Id = computerId;
            // This goes through the property, so a change notification is raised while the object
            // is being built.
            this.Status = ServerNodeStatus.Online;
        }

        /// <summary>
        /// All three identifying strings must be non-null and non-empty.
        /// </summary>
        public bool IsValid() => !string.IsNullOrEmpty(this.ComputerName) &&
               !string.IsNullOrEmpty(this.Id) &&
               !string.IsNullOrEmpty(this.IpAddress);
        

        public override int GetHashCode()
        {
            // Null and empty both hash to 0, and XOR-ing the id and name hashes keeps the hash
            // consistent with Equals, which compares those same two fields.
            int hashComputerName = string.IsNullOrEmpty(ComputerName) ? 0 : ComputerName.GetHashCode();
            int hashId = string.IsNullOrEmpty(Id) ? 0 : Id.GetHashCode();

            return hashId ^ hashComputerName;
        }

        public override string ToString()
            => "[" + IpAddress + "], [" + ComputerName + "], [" + Id + "]";

        public override bool Equals(object obj) => Equals(obj as ServerNode);

        // Equals function
        public bool Equals(ServerNode other)
        {
            if (other == null)
                return false;

            // IpAddress and Status play no part here, so a node that comes back with a new address
            // still equals its earlier entry.
            if (this.Id == other.Id)
                return this.ComputerName == other.ComputerName;

            return false;
        }
    }
}
