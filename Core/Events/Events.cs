/*
 * Declares nine Prism pub-sub events, one per kind of edited entity, and all of them carry the
 * same EventArgsStrInt payload. A subscriber receives the action, the entity id and the asker's
 * hash. A list can therefore compare HashCode with its own to tell whether an update answers its
 * request.
 */
using Prism.Events;

namespace BELTATRO.Core.Events
{
    /// <summary>Payload of the update events: action ("NEW", "Update" or "CANCEL"), entity id and the hash of the list that asked.</summary>
    public class EventArgsStrInt
    {
        public EventArgsStrInt(string action, int id, int hashCode)
        {
            Action = action;
            ID = id;
            HashCode = hashCode;
        }

        /// <summary>
        /// Private setters make the payload read-only once constructed, so every subscriber sees
        /// the same values.
        /// </summary>
        public string Action { get; private set; }
        public int ID { get; private set; }
        public int HashCode { get; private set; }
    }

    public class ConformityUpdatedEvent : PubSubEvent<EventArgsStrInt> { }
    public class EquipmentUpdatedEvent : PubSubEvent<EventArgsStrInt> { }
    public class ManufacturingProcessUpdatedEvent : PubSubEvent<EventArgsStrInt> { }
    public class ProcessAttributeUpdatedEvent : PubSubEvent<EventArgsStrInt> { }
    public class ProductionOrderUpdatedEvent : PubSubEvent<EventArgsStrInt> { }
    public class QualityCheckListUpdatedEvent : PubSubEvent<EventArgsStrInt> { }
    public class QualityCheckPointUpdatedEvent : PubSubEvent<EventArgsStrInt> { }
    public class QualityValueUpdatedEvent : PubSubEvent<EventArgsStrInt> { }
    public class WorkerUpdatedEvent : PubSubEvent<EventArgsStrInt> { }
}
