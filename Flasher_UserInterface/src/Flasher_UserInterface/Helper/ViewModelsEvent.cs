/*
 * Provides a Prism event aggregator through the static EventInstance, so publishers and
 * subscribers that both go through EventInstance.EventAggregator share one aggregator. The
 * aggregator is created on first read. The constructor is public, so any further instance gets an
 * aggregator of its own.
 */
using Prism.Events;

namespace Flasher_UserInterface.Helper
{
    public sealed class ViewModelsEvent 
    {
        private static readonly ViewModelsEvent event_instance = new ViewModelsEvent();
        private IEventAggregator event_aggregator = null;

        public ViewModelsEvent() {
        
        }
        public static ViewModelsEvent EventInstance {

            get { return event_instance; }
        }

        public IEventAggregator EventAggregator {

            get {
                if (event_aggregator == null) {

                    event_aggregator = new EventAggregator();
                }
                return event_aggregator;
            }
            
        }
    }
}
