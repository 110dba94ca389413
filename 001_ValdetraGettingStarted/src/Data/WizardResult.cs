/*
 * Carries the wizard's outcome: a read-only interface for callers and a settable class that the
 * view model fills in. The defaults are NoAction, empty Options and a false DisplayAgain.
 */
namespace Valdetra.GettingStarted.Data
{
    public interface IWizardResult
    {
        WizardCommand Command { get; }
        string Options { get; }
        bool DisplayAgain { get; }
    }

    class WizardResult : IWizardResult
    {
        #region IWizardResult
        public WizardCommand Command { get; set; }
        public string Options { get; set; } = string.Empty;
        public bool DisplayAgain { get; set; }
        #endregion

        public override string ToString()
        {
            return $"Command: {Command}, Options: {Options}, Display Again: {DisplayAgain}";
        }
    }
}
