/*
 * Holds a private PageModel but doesn't derive from ViewModelBase and exposes no properties.
 */
using RegistraUX.Model;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class UserPageVM 
    {
        private readonly PageModel _pageModel;
        public UserPageVM()
        {
            _pageModel = new PageModel();
        }
    }
}
