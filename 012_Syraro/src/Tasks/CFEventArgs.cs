/*
 * Delegate for callbacks that receive only the sender, without event data.
 */
namespace Syraro.Tasks
{
    public delegate void CFEventArgs(object sender);
}
