// Stand-in for the host API's messages: the message, its ids, the receiver delegate and filter.
namespace VideoOS.Platform.Messaging
{
    public delegate object MessageReceiver(Message message, FQID destination, FQID sender);

    public class Message
    {
        public Message(string messageId)
        {
            MessageId = messageId;
        }

        public Message(string messageId, FQID relatedFQID)
            : this(messageId)
        {
            RelatedFQID = relatedFQID;
        }

        public string MessageId { get; private set; }
        public FQID RelatedFQID { get; set; }
        public object Data { get; set; }
    }

    public class MessageIdFilter
    {
        public MessageIdFilter(string messageId)
        {
            MessageId = messageId;
        }

        public string MessageId { get; private set; }
    }

    public static class MessageId
    {
        public static class Server
        {
            public const string NewEventCommand = "Server.NewEventCommand";
            public const string ConfigurationChangedIndication = "Server.ConfigurationChangedIndication";
        }

        public static class Control
        {
            public const string TriggerCommand = "Control.TriggerCommand";
        }

        public static class System
        {
            public const string LicenseChangedIndication = "System.LicenseChangedIndication";
        }
    }
}
