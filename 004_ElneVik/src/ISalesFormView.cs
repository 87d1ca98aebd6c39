/*
 * Prompts hand back history text through out, or completion settings through ref.
 */
using Mesa;

namespace ElneVik
{
    public interface ISalesFormView
    {
        bool PromptForHistory(string caption, out string historyText);
        bool PromptForCompleteOpportunity(ref CompleteSaleSettings settings);
    }
}
