using MaterialDesignThemes.Wpf;
using RFCommon;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    /// <summary>
    /// Card view model for one category, backed by the shared state in GM.gm like the other cards.
    /// </summary>
    class CategoryCardVM : ViewModelBase
    {
        GM _pageModel;
        Visibility _cardVisibility;
        object _originalInstance;
        public ICommand SaveCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        /// <summary>
        /// The same save as the main window's CardObjectCategory; this card has no status line, so
        /// the toasts alone report the outcome.
        /// </summary>
        public async void Save(object obj)
        {
            if (await CardSave.SaveCategory(_originalInstance))
                _originalInstance = ClassComparer.DeepCopyReflection(_pageModel.__CURRENT_CATEGORY);
        }
        public void Close(object obj)
        {
            CardVisibility = Visibility.Collapsed;
        }
        private void AddICommands()
        {
            SaveCommand = new RelayCommand(Save);
            CloseCommand = new RelayCommand(Close);
        }
        /// <summary>
        /// The category is written through to the shared state, so other card and list view models
        /// see the same selection.
        /// </summary>
        public ObjectFamily CURRENT_CATEGORY_VM { get => _pageModel.__CURRENT_CATEGORY; set { _pageModel.__CURRENT_CATEGORY = value; OnPropertyChanged(nameof(CURRENT_CATEGORY_VM)); } }
        public ObservableCollection<ObjectFamily> CategoriesVMColletion { get => _pageModel.__CATEGORIES; set { _pageModel.__CATEGORIES = value; OnPropertyChanged(nameof(CategoriesVMColletion)); } }
        /// <summary>
        /// This is read-only and comes straight from GM.gm. The icon choices are the same list for
        /// every category card.
        /// </summary>
        public List<PackIconKind> packIconKindsVM { get => GM.gm.packIconKinds; }
        /// <summary>
        /// Collapsing the card does not clear the current category.
        /// </summary>
        public Visibility CardVisibility { get => _cardVisibility; set { _cardVisibility = value; OnPropertyChanged(nameof(CardVisibility)); } }
        public CategoryCardVM()
        {
            _pageModel = GM.gm;
            // The change log diffs against the category as the card opened, as CardObjectCategory does on load.
            _originalInstance = ClassComparer.DeepCopyReflection(_pageModel.__CURRENT_CATEGORY);
            AddICommands();
        }
    }
}
