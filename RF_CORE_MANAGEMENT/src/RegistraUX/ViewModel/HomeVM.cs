/*
 * Holds its own PageModel, created per instance, rather than the shared GM.gm used by the other
 * view models.
 */
using RegistraUX.Model;
using System.ComponentModel.Design;

namespace RegistraUX.ViewModel
{
    class HomeVM
    {
        private readonly PageModel _pageModel;
        public HomeVM()
        {
            _pageModel = new PageModel();
        }
    }
}
