/*
 * Publishes the shared GM.gm list of individual objects for binding; assigning
 * InventoryListVMCollection replaces __OBJECTS_INDIVIDUAL and notifies only this view model's
 * bindings.
 */
using RFCommon;
using System.Collections.ObjectModel;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class InventoryListVM : ViewModelBase
    {
        GM _pageModel;
        public ObservableCollection<IndividualObject> InventoryListVMCollection { get => _pageModel.__OBJECTS_INDIVIDUAL; set { _pageModel.__OBJECTS_INDIVIDUAL = value; OnPropertyChanged(nameof(InventoryListVMCollection)); } }
        public InventoryListVM()
        {
            _pageModel = GM.gm;
        }
    }
}
