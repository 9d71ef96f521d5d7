namespace VectirInterface.RemoteProfiles
{
    /// <summary>
    /// Menu item parameters
    /// </summary>
    public class MenuItemParameters
    {
        public const int NONE = 0;
        public const int DISPLAY_INDEX = 1;  // displays the index to the right of the item name
    }
}
