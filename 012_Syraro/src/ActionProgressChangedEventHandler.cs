/*
 * Delegate shape for handlers of action progress events, carrying ActionProgressChangedEventArgs.
 */
namespace Syraro
{
    public delegate void ActionProgressChangedEventHandler(object sender, ActionProgressChangedEventArgs e);
}
