namespace TetrFramework
{
    /// <summary>Marks an object that reports through RFAlert toasts.</summary>
    public interface IAlert { }

    /// <summary>A toast: MessageResource (a resource key) takes precedence over Message.</summary>
    public class RFAlert
    {
        public string Message { get; set; }
        public string MessageResource { get; set; }
        public ColorEnum Color { get; set; }
    }

    /// <summary>A status-line message.</summary>
    public class RFMessageInfo
    {
        public string Phrase { get; set; }
    }

    /// <summary>Colour (and so kind) of a toast. Every spelling callers use is its own member.</summary>
    public enum ColorEnum
    {
        None, Default,
        Red, red, RED, Green, green, Blue, Orange, OrangeRed, Yellow, yellow, LimeGreen, Lime, White, Black, DarkGray,
        Success, Ok, Done, Saved, Positive, Info, Alert, Warning, warning, Danger, Error, error, Negative, Vital, Bangu,
    }
}
