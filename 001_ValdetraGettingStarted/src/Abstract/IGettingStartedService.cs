/*
 * Factory contract through which callers obtain an IGettingStarted implementation.
 */
namespace Valdetra.GettingStarted.Abstract
{
    public interface IGettingStartedService
    {
        IGettingStarted CreateInstance();
    }
}
