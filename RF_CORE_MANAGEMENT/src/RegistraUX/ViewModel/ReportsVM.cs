/*
 * Page view model with no state or behaviour beyond ViewModelBase.
 */
using TetrFramework;
namespace RegistraUX.ViewModel
{

    class ReportsVM : ViewModelBase

    {              
        public ReportsVM()
        {
        }
    }
}
