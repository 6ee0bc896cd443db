/*
 * Delegate signature for submission callbacks that carry a single string argument.
 */
namespace Propertizer.Applications.ViewModels
{
    public delegate void MeldetorWindowFormSubmissionHandler(string argument);
}
