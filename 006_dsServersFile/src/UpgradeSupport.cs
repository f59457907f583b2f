/*
 * Holds one shared dsSharedBase instance, created when the class is first used, for module-level
 * callers.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace dsServersFile
{
    [StandardModule]
    internal sealed class UpgradeSupport
    {
        internal static dsSharedBase dsSharedBase_definst = new dsSharedBase();
    }
}
