/*
 * Factory behind IGettingStartedService; each CreateInstance call returns a new, stateless
 * GettingStarted.
 */
using Valdetra.GettingStarted.Abstract;

namespace Valdetra.GettingStarted
{
    public class GettingStartedService : IGettingStartedService
    {
        #region IGettingStartedService implementation
        public IGettingStarted CreateInstance()
        {
            return new GettingStarted();
        }

        #endregion
    }
}
