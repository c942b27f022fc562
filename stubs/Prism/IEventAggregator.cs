// Stand-in for Prism's Prism.Events.IEventAggregator (Prism is not served by the package registry).
namespace Prism.Events
{
    /// <summary>
    /// Hands out one event object of each type, shared by all its publishers and subscribers
    /// </summary>
    public interface IEventAggregator
    {
        /// <summary>
        /// Unlike Prism, which also requires TEventType to derive from EventBase, this stub accepts
        /// any type with a parameterless constructor.
        /// </summary>
        TEventType GetEvent<TEventType>() where TEventType : new();
    }
}
