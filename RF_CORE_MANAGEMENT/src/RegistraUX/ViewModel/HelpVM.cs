/*
 * An empty view model that only supplies ViewModelBase as a binding context.
 */
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class HelpVM : ViewModelBase
    {
        public HelpVM()
        {
        }
    }
}
