/*
 * A plain settable holder for a wizard outcome. The getting-started bridge fills it, and COM
 * callers receive it through its read-only interface.
 */
using System;
using System.Runtime.InteropServices;
using Valdetra.GettingStarted.Data;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid( "8DEAF2FB-70DA-4408-A960-9486BC1AEB1C"  )]
    public class WizardResultInterop : IWizardResultInterop
    {
        public WizardCommandInterop Command { get; set; }
        public String Options { get; set; }
        public Boolean DisplayAgain { get; set; }
    }
}
