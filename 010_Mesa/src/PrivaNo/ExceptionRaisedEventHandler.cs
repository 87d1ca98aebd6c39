/*
 * Delegate for handlers that receive an ExceptionRaisedEventArgs from the sender.
 */
namespace PrivaNo
{
    public delegate void ExceptionRaisedEventHandler(object sender, ExceptionRaisedEventArgs e);
}
