/*
 * Event callback signature receiving the sending Rope and its wrap arguments.
 */
namespace Assets.WrappingRope.Contracts.Events
{
    public delegate void ObjectWrapEventHandler(Rope sender, ObjectWrapEventArgs args);
}
