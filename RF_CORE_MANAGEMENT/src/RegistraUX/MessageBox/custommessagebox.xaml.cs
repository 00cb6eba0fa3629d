/*
 * A yes/no prompt that hands its answer back through a task. The button handlers complete a
 * pending TaskCompletionSource, and ShowAsync awaits it, then hides the control and arms a fresh
 * source for the next question.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RegistraUX.MessageBox
{
    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml
    /// </summary>
    public partial class CustomMessageBox : UserControl
    {
        public bool? UserConfirmed { get; set; } = null;
        /// <summary>
        /// TrySetResult is used on this source, so a second click before ShowAsync swaps it out is
        /// ignored rather than throwing.
        /// </summary>
        TaskCompletionSource<bool?> _userChoice = new TaskCompletionSource<bool?>();
        public CustomMessageBox()
        {
            InitializeComponent();
            this.Loaded += CustomMessageBox_Loaded;
        }

        private void CustomMessageBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Set focus to the No button by default
            NoButton.Focus();
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            _userChoice.TrySetResult(true);
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            _userChoice.TrySetResult(false);

        }
        public async Task<bool?> ShowAsync()
        {
            var answer = await _userChoice.Task;
            this.Visibility = Visibility.Collapsed; // Hide the message box
            // Replaced only after the await has resumed, so a later ShowAsync waits on a new,
            // uncompleted source.
            _userChoice = new TaskCompletionSource<bool?>(); // Reset for the next use
            return answer;
        }
    }
}
