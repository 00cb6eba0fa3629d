/*
 * Exposes the responsibles collection held on the shared GM.gm instance. It survives NavigationVM
 * creating a new ResponsiblesVM on each visit, and a set replaces it for every reader.
 */
using RFCommon;
using System.Collections.ObjectModel;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class ResponsiblesVM : ViewModelBase

    {
        private GM _pageModel;

        public ObservableCollection<Responsible> ResponsiblesVMCollection
        {
            get { return _pageModel.__RESPONSIBLES; }
            set { _pageModel.__RESPONSIBLES = value; OnPropertyChanged("ResponsiblesVMCollection"); }
        }

        public ResponsiblesVM() 
        {
            _pageModel = GM.gm;
        }
    }
}
