/*
 * Declares the duplex, session-based WCF contract for managing license instances on this machine.
 * Most operations pick a license instance by its integer index. They return their results as
 * strings or booleans, and proxy settings travel as a string. Because SessionMode is Required and
 * a callback contract is declared, the host's binding must support both sessions and duplex, or
 * the service cannot open. Clients call RegisterForCallbacks to receive LicenseChanged and
 * LicenseLog notifications through ILicenseServiceCallback.
 */
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Valdetra.Common.Services
{
	/// <summary>
	/// Network License Service for managing network licenses of the current machine
	/// </summary>
	[ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ILicenseServiceCallback))]
	public interface INetworkLicenseService
	{
		/// <summary>
		/// Register for callbacks on license update events
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		bool RegisterForCallbacks();

		/// <summary>
		/// Get the NetLicense ip address
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string GetServerIpAddress();

		/// <summary>
		/// Get the list of loaded Licenses
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string GetLicenses();

		/// <summary>
		/// Get the NetLicense local parameters
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string GetLicenseParams(int instance);

		/// <summary>
		/// Change the NetLicense local parameters
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string ChangeLicenseProperty(int instance, string name, int checkoutLength, int port);

		/// <summary>
		/// Deletes an expired license from the Net Server
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		bool DeleteLicense(int instance);

		/// <summary>
		/// Add a NetLicense instance
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string AddLicense(int instance);

		/// <summary>
		/// Connect the NetLicense Instance to the server.
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string ConnectLicense(int instance);

		/// <summary>
		/// Invalidate a connected license.
		/// </summary>
		[OperationContract]
		bool InvalidateLicense(int instance);

		/// <summary>
		/// Get the ID of the next the license index that can be used.
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		int GetNextServerLicenseIndex();

		/// <summary>
		/// Reconnect the license to the LicenseManager.
		/// </summary>
		[OperationContract]
		bool ReconnectLicense(int instance, int port);

		/// <summary>
		/// Activate the license with the given key.
		/// </summary>
		[OperationContract]
		string ActivateKey(int instance, string activationKey);
		
		/// <summary>
		/// Get info about the network license
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string GetLicenseDetails(int instance);
		
		/// <summary>
		/// Get the proxy settings for the license server
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string GetLicenseProxySettings(int instance);

		/// <summary>
		/// Set the proxy settings for the license server
		/// </summary>
		[OperationContract]
		void SetLicenseProxySettings(int instance, string proxySettings);

		/// <summary>
		/// Get the licensed feaures
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string GetLicenseFetures(int instance);
		/// <summary>
		/// Deactivate Local On/Off Licensing Protection Keys
		/// </summary>
		[OperationContract]
		void DeactivateLicense(int instance);

		/// <summary>
		/// Get the validity state of the license
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		bool IsLicenseValid(int instance);
	}

    /// <summary>
    /// WCF Callback instance that will receive the license events
    /// </summary>
    public interface ILicenseServiceCallback
    {
        /// <summary>
        /// One-way means the server sends without waiting for a reply, so a slow client does not
        /// hold up the sender. Errors thrown in the client handler never come back to the server.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void LicenseChanged(string license);

        /// <summary>
        /// The verbosity arrives as the int value of a Verbosity member, and the instance tells the
        /// client which license the message belongs to.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void LicenseLog(int instance, string message, int verbosity);
    }
}
