namespace USBUIRT.Commands
{
    /// <summary>
    /// IDs of the plugin's commands, as listed in CommandLists.
    /// </summary>
    public enum USBUIRTCmnds
    {
        TRANSMIT_CMND = 0
    }
}
