using Plugin.Fingerprint;

namespace PELLATRA.Droid.Dialogs
{
    /// <summary>
    /// The dialog that fingerprint prompts are shown in, set in PELLATRAApplication.OnCreate.
    /// </summary>
    public class ATIFingerprintDialog : FingerprintDialogFragment
    {
    }
}
