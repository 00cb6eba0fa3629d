// Stand-in for ToastNotifications.Messages (ToastNotifications.Messages package): the extension
// methods that show a success, error, warning or information message, each in its own colour.
using System.Windows.Media;

namespace ToastNotifications.Messages
{
    public static class MessageExtensions
    {
        public static void ShowSuccess(this Notifier notifier, string message) =>
            notifier.Show(message, Color.FromRgb(0x2E, 0x7D, 0x32));

        public static void ShowError(this Notifier notifier, string message) =>
            notifier.Show(message, Color.FromRgb(0xC6, 0x28, 0x28));

        public static void ShowWarning(this Notifier notifier, string message) =>
            notifier.Show(message, Color.FromRgb(0xEF, 0x6C, 0x00));

        public static void ShowInformation(this Notifier notifier, string message) =>
            notifier.Show(message, Color.FromRgb(0x15, 0x65, 0xC0));
    }
}
