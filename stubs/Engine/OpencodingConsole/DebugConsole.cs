// Stand-in for the Opencoding console plug-in's console (namespace Opencoding.Console), which the
// game imports but does not call: typed command lines go to CommandHandlers.
namespace Opencoding.Console
{
    public static class DebugConsole
    {
    }
}
