/*
 * Action the wizard asks the caller to take; NoAction is the default.
 */
namespace Valdetra.GettingStarted.Data
{
    public enum WizardCommand
    {
        NoAction,

        OpenPrjectFile
    }
}
