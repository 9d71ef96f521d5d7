using VectirInterface;

namespace Vectir.Plugins
{
    public partial class PluginWrapper
    {
        /// <summary>
        /// Start a command on a thread pool thread; the callback launches the next queued command.
        /// A key released command reaches the plugin with KEY_RELEASED_FLAG set in its ID.
        /// </summary>
        private void RunCommandAsync(PluginCommand command)
        {
            int commandID = command.KeyReleased ? command.CommandID | CommandPayload.KEY_RELEASED_FLAG : command.CommandID;

            if (command.TypeOfCommand == CommandType.Extended)
            {
                RunExtendedCommandDelegate asyncOperation = plugin.RunExtendedCommand;
                asyncOperation.BeginInvoke(commandID, command.Payload, ExtendedCommandCallback, asyncOperation);
            }
            else
            {
                RunStandardCommandDelegate asyncOperation = plugin.RunStandardCommand;
                asyncOperation.BeginInvoke(commandID, StandardCommandCallback, asyncOperation);
            }
        }
    }
}
