/*
 * A read-only COM view of a wizard result. WizardResultInterop adds the setters that the bridge
 * uses to fill it in.
 */
using System;
using System.Runtime.InteropServices;
using Valdetra.GettingStarted.Data;

namespace Valdetra.Interop
{
    [ComVisible(true)]
    [Guid("E33C02DB-7EFC-481B-8B4A-167D5776E4EA")]
    public interface IWizardResultInterop
    {
        WizardCommandInterop Command { get;  }
        String Options { get;  }
        Boolean DisplayAgain { get;  }
    }
}
