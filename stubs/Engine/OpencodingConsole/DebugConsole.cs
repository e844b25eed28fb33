// Stand-in for the Opencoding console plug-in's console (namespace Opencoding.Console): the
// player types a command line and the registered command handlers run it.
using Opencoding.CommandHandlerSystem;

namespace Opencoding.Console
{
    public static class DebugConsole
    {
        // Runs a typed line like "MusicLevel 0.5"; true when a command handler took it.
        public static bool ExecuteCommand(string commandLine)
        {
            UnityEngine.Debug.Log("> " + commandLine);
            return CommandHandlers.Execute(commandLine);
        }
    }
}
