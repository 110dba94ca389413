/*
 * Holds proxy connection values for a license server.
 */
namespace Valdetra.Common.Data
{
	public class ProxySettings
	{
		public string User { get; set; }
		public string Domain { get; set; }
		public string Password { get; set; }
		public string Host { get; set; }
		public int Port { get; set; } = 80;
		/// <summary>
		/// This depends only on the two flags, not on whether Host or User hold values.
		/// </summary>
		public bool UseProxyServer => IsHostSet || IsUserCredentialsSet;
		public bool IsUserCredentialsSet { get; set; }
		public bool IsHostSet { get; set; }
		public ProxySettings() { }
	}
}
