namespace Vectir.Settings
{
    /// <summary>
    /// One named setting of the application or of a plugin, as it is kept in the settings XML.
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// This constructor is needed for de-serialization.
        /// </summary>
        public Setting() {}

        public Setting(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
