namespace RFCommon.Properties
{
    public sealed partial class Settings
    {
        /// <summary>The preferred language of the texts: the application language (Lng).</summary>
        public string PrefLanguagex => Lng;
    }
}
