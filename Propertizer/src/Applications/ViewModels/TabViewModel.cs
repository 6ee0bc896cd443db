/*
 * Delegate signature for callbacks that receive the sender and a command name string.
 */
namespace Propertizer.Applications.ViewModels
{
    public delegate void CommandExecutingHandler(object sender, string commandName);
}
