/*
 * Declares a single-method logging contract whose verbosity defaults to Log.
 */
using Valdetra.Common.Events;

namespace Valdetra.Common.Services
{
	/// <summary>
	/// Interface of a basic logger service
	/// </summary>
	public interface IBasicLoggerService
	{
		void OnLog(string message, Verbosity verbosity = Verbosity.Log);
	}
}
