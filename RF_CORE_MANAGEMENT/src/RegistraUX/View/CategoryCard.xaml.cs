using RegistraUX.ViewModel;
using System.Windows.Controls;

namespace RegistraUX.View
{
    /// <summary>
    /// The card of one category (GM.gm.__CURRENT_CATEGORY), driven by CategoryCardVM.
    /// </summary>
    public partial class CategoryCard : UserControl
    {
        public CategoryCard()
        {
            InitializeComponent();
            DataContext = new CategoryCardVM();
        }
    }
}
