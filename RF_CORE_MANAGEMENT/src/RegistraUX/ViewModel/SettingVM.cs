/*
 * Exposes a private PageModel's LocationStatus as Settings with change notification; each new
 * instance starts with it set to true.
 */
using RegistraUX.Model;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class SettingVM : ViewModelBase
    {
        private readonly PageModel _pageModel;
        public bool Settings
        {
            get { return _pageModel.LocationStatus; }
            set { _pageModel.LocationStatus = value; OnPropertyChanged("Settings"); }
        }
        public SettingVM()
        {
            _pageModel = new PageModel();
            Settings = true;
        }
    }
}
