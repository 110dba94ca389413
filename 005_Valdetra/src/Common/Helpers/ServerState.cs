/*
 * Declares ServerState, the states a server can report.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Valdetra.Common.Helpers
{
	public enum ServerState { Stopped, Running, Error, NotStarted, Closed, Started }
}
