/*
 * An empty generic view model that adds nothing to ViewModelBase.
 */
using Propertizer.Applications.ViewModels;

namespace Propertizer.Applications.Helpers
{
    class DoubleBuffer<T> : ViewModelBase
    {
    }
}
