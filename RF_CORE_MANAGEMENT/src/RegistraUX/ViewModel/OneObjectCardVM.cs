/*
 * Backs the card for one individual object: its properties read and write the shared GM.gm fields
 * for the current object, current reader device, zones, responsibles and categories, and each
 * setter notifies only this view model's bindings. Commands are built once in the constructor, and
 * Close hides the card by collapsing CardVisibility, which starts as Visible because that is the
 * enum's default value. OneObjectCard_Loaded fills in the current object's images in the
 * background when none are loaded, then clears its opening flag, and it also resets the shared
 * search state.
 */
using RFCommon;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class OneObjectCardVM : ViewModelBase
    {
        GM _pageModel;
        Visibility _cardVisibility;
        public ICommand ImportCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public void Import(object obj)
        {
        }
        public void Save(object obj)
        {
            System.Windows.MessageBox.Show("aaa");
        }
        public void Close(object obj)
        {
            CardVisibility = Visibility.Collapsed;
        }
        private void AddICommands()
        {
            ImportCommand = new RelayCommand(Import);
            SaveCommand = new RelayCommand(Save);
            CloseCommand = new RelayCommand(Close);
        }

        public IndividualObject CURRENT_INDIVIDUAL_OBJECT_VM { get => _pageModel.__CURRENT_INDIVIDUAL_OBJECT; set { _pageModel.__CURRENT_INDIVIDUAL_OBJECT = value; OnPropertyChanged(nameof(CURRENT_INDIVIDUAL_OBJECT_VM)); } }
        public RFReader CURRENT_DEVICE_VM { get => _pageModel.__CURRENT_DEVICE; set { _pageModel.__CURRENT_DEVICE = value; OnPropertyChanged(nameof(CURRENT_DEVICE_VM)); } }
        public ObservableCollection<Zone> ZonesVMColletion { get => _pageModel.__ZONES; set { _pageModel.__ZONES = value; OnPropertyChanged(nameof(ZonesVMColletion)); } }
        public ObservableCollection<Responsible> ResponsiblesVMColletion { get => _pageModel.__RESPONSIBLES; set { _pageModel.__RESPONSIBLES = value; OnPropertyChanged(nameof(ResponsiblesVMColletion)); } }
        public ObservableCollection<ObjectFamily> CategoriesVMColletion { get => _pageModel.__CATEGORIES; set { _pageModel.__CATEGORIES = value; OnPropertyChanged(nameof(CategoriesVMColletion)); } }
        public Visibility CardVisibility { get => _cardVisibility; set { _cardVisibility = value; OnPropertyChanged(nameof(CardVisibility)); } }

        private void OneObjectCard_Loaded(object sender, RoutedEventArgs e)
        {
            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT != null)
            {
                // Images are fetched only once per object; an object that already has
                // AllImageClasses just has its opening flag cleared in the else branch.
                if(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses == null)
                {
                    // Runs the fetch off the calling thread and discards the task, so the catch
                    // block below is the only place its errors surface, as a toast; on failure
                    // IsOpeningOneObject keeps its value.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            if (GM.gm.__CURRENT_INDIVIDUAL_OBJECT != null)
                            {
                                var objectTEMP = GM.gm.__CURRENT_INDIVIDUAL_OBJECT;
                                // The third argument joins inventory ID and family name with a
                                // space, so "A12" and "Laptop" give "A12 Laptop".
                                var allImagesClasses = await Fetcher.GetAllImagesOfIndividualObject(GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial, "0", GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory + " " + GM.gm.__CURRENT_INDIVIDUAL_OBJECT.ObjectFamilyName);
                                objectTEMP.AllImageClasses = allImagesClasses;
                                // The lock is taken on the captured asset, which may no longer be
                                // the current one after the await.
                                lock (objectTEMP)
                                {
                                    objectTEMP.IsOpeningOneObject = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            GM.gm.OnToast(new RFAlert { Message = ex.Message, Color = ColorEnum.Error});;
                        }
                    });
                }
                else
                {
                    GM.gm.__CURRENT_INDIVIDUAL_OBJECT.IsOpeningOneObject = false;
                }
            }
            // Runs whether or not a current object exists, clearing the shared search results,
            // their dictionary and the popup flag.
            GM.gm.one_search_in_objects = null;
            GM.gm.one_search_in_objects_dictionary = null;
            GM.gm.one_search_in_objects_popup_is_open = false;
        }

        public OneObjectCardVM()
        {
            _pageModel = GM.gm;
            AddICommands();
        }
    }
}
