/*
 * Contract for any object that exposes a StateMachine through a read-only property.
 */
namespace com.norronor
{
    public interface IStateable
    {
        StateMachine StateMachine
        {
            get;
        }

    }
}
