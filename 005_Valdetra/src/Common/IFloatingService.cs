/*
 * Declares the WCF contract that floating-license clients call on the server. Activation, release,
 * borrow, return and validation each take one string payload and return an object array, so both
 * sides must agree on the layout of that payload and of the array. The feature and maintenance
 * queries take no argument. TestConnection lets a client check that it can reach the server before
 * it does any license work. RequireAction lists the follow-up steps a client can be told to take.
 */
using System;

namespace Valdetra.Common
{
    using System.ServiceModel;

    /// <summary>
    /// Interface for floating license communication
    /// </summary>
    [ServiceContract]
    public interface IFloatingService
    {
        #region Node Operations

        /// <summary>
        /// Activate license for a given computer
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        object[] ActivateNode(string data);

        /// <summary>
        /// Gets the licensed features separated by a space.
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        string GetFeatures();

        /// <summary>
        /// Checks if maintenance plan is valid
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool IsMaintenancePlanActive();

        /// <summary>
        /// Gets the maintenance plan renewal date
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        DateTime GetMaintenancePlanRenewalDate();

        /// <summary>
        /// Release the license of a given computer.
        /// </summary>
        [OperationContract]
        object[] ReleaseNode(string data);

        /// <summary>
        /// Borrow a License.
        /// </summary>
        [OperationContract]
        object[] BorrowLicense(string data);

        /// <summary>
        /// Return a License.
        /// </summary>
        [OperationContract]
        object[] ReturnLicense(string data);

        /// <summary>
        /// Validate client-server connection
        /// </summary>
        /// <param name="data"></param>
        [OperationContract]
        void ValidateConnection(string data);

        /// <summary>
        /// Validates the floating license for noded PCs
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        object[] ValidateLicense(string data);

        #endregion

		#region Misc

		/// <summary>
		/// Test communication
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		string TestConnection();

		#endregion
	}

    /// <summary>
    /// None is declared first, so it has the value 0 and is what an unset RequireAction holds.
    /// </summary>
    public enum RequireAction
    {
        None,
        Reconnect,
        ReturnLicense,
        Retry,
        Shutdown,
        CloseClient,
        CloseApplication
    }
}
