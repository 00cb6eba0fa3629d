 /*
  * On load, makes sure the currently selected object has its images. If they were never fetched,
  * it starts a background fetch and clears the object's opening flag once the fetch ends.
  * Otherwise it clears the flag at once. In every case, even with no current object, the search
  * state in gm is reset straight away, without waiting for any fetch.
  */
 using RegistraUX.MessageBox;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using static RFCommon.GM;

namespace RegistraUX.View
{
    /// <summary>
    /// Interaction logic for OneObjectCard.xaml
    /// </summary>
    public partial class OneObjectCard : UserControl
    {
        public OneObjectCard()
        {
            InitializeComponent();
            this.Loaded += OneObjectCard_Loaded;
        }
        private void OneObjectCard_Loaded(object sender, RoutedEventArgs e)
        {
            if (gm.__CURRENT_INDIVIDUAL_OBJECT != null)
            {
                if (gm.__CURRENT_INDIVIDUAL_OBJECT.AllImageClasses == null)
                {
                    // The Loaded handler does not wait for this task. Errors inside it surface
                    // only as a toast.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            if (gm.__CURRENT_INDIVIDUAL_OBJECT != null)
                            {
                                // Captured before the await, so the fetched images are stored on
                                // the object that was current when the fetch began.
                                RFCommon.IndividualObject local = gm.__CURRENT_INDIVIDUAL_OBJECT;
                                // The third argument joins inventory ID and family name with one
                                // space; for example, 12 and Chair give "12 Chair".
                                var local1 = await RFCommon.Fetcher.GetAllImagesOfIndividualObject(gm.__CURRENT_INDIVIDUAL_OBJECT.IDSerial, "0", gm.__CURRENT_INDIVIDUAL_OBJECT.IDInventory + " " + gm.__CURRENT_INDIVIDUAL_OBJECT.ObjectFamilyName);
                                local.AllImageClasses = local1;
                                lock (gm.__CURRENT_INDIVIDUAL_OBJECT)
                                {
                                    gm.__CURRENT_INDIVIDUAL_OBJECT.IsOpeningOneObject = false;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception text becomes the toast message, shown in red.
                            gm.OnToast(new TetrFramework.RFAlert { Message = ex.Message, Color = TetrFramework.ColorEnum.RED });
                        }
                    });

                }
                else
                {
                    // It's been fetched go on
                    gm.__CURRENT_INDIVIDUAL_OBJECT.IsOpeningOneObject = false;
                }

            }
            // Clean up search state
            gm.one_search_in_objects = null;
            gm.one_search_in_objects_dictionary = null;
            gm.one_search_in_objects_popup_is_open = false;
        }
        private void BizImageEx_BizDeleteClicked(object sender, RoutedEventArgs e)
        {

        }
    }
}
