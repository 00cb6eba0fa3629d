/*
 * Exposes the zone collection kept on the shared GM.gm instance. Zones persist across new ZonesVM
 * instances, and a set replaces the collection for every reader.
 */
using RFCommon;
using System.Collections.ObjectModel;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class ZonesVM : ViewModelBase

    {
        private GM _pageModel;

        public ObservableCollection<Zone> ZonesVMCollection
        {
            get { return _pageModel.__ZONES; }
            set { _pageModel.__ZONES = value; OnPropertyChanged("ZonesVMCollection"); }
        }

        public ZonesVM() 
        {
            _pageModel = GM.gm;
        }
    }
}
