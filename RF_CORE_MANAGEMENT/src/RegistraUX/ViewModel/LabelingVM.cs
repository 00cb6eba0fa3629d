/*
 * Wraps a private PageModel and exposes its TransactionValue as TransactionAmount with change
 * notification.
 */
using RegistraUX.Model;
using TetrFramework;

namespace RegistraUX.ViewModel
{
    class LabelingVM : ViewModelBase
    {
        private readonly PageModel _pageModel;
        public decimal TransactionAmount
        {
            get { return _pageModel.TransactionValue; }
            set { _pageModel.TransactionValue = value; OnPropertyChanged("TransactionAmount"); }
        }

        public LabelingVM()
        {
            // This must come before the TransactionAmount assignment, because the setter writes
            // into _pageModel.
            _pageModel = new PageModel();
            TransactionAmount = 5638;
        }
    }
}
