/*
 * Carries an event name plus any mix of single or listed IDs and models to dispatch.
 */
namespace EvtaNo.Core.Common.Event
{
    public class EventArg
    {
        public string Name { get; set; }

        public object ID { get; set; }

        public List<object> IDList { get; set; }

        public object Model { get; set; }

        public List<object> ModelList { get; set; }
    }
}
