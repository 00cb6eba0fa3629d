/*
 * Exposes the category list of the shared GM.gm instance for binding; reads and writes go straight
 * to its __CATEGORIES field.
 */
using RFCommon;
using System.Collections.ObjectModel;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class CategoryVM : ViewModelBase
    {
        GM _pageModel;
        public ObservableCollection<ObjectFamily> CategoriesVMColletion { get => _pageModel.__CATEGORIES; set { _pageModel.__CATEGORIES = value; OnPropertyChanged(nameof(CategoriesVMColletion)); } }
        public CategoryVM()
        {
            _pageModel = GM.gm;
        }
    }
}
