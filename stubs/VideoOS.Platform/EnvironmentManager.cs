// Stand-in for the host API's environment: the log on standard output, message dispatch to
// registered receivers, the run mode and the licence manager.
using System;
using System.Collections.Generic;
using System.Linq;
using VideoOS.Platform.License;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    public enum Mode { Unknown, ClientLive }

    public class EnvironmentManager
    {
        private static readonly EnvironmentManager _instance = new EnvironmentManager();
        private readonly object _lock = new object();
        private readonly List<Registration> _receivers = new List<Registration>();
        private readonly LicenseManager _licenseManager = new LicenseManager();

        public static EnvironmentManager Instance
        {
            get { return _instance; }
        }

        public Mode Mode { get; set; }

        public bool EnableConfigurationChangedService { get; set; }

        public LicenseManager LicenseManager
        {
            get { return _licenseManager; }
        }

        public void Log(bool error, string source, string message)
        {
            Log(error, source, message, null);
        }

        public void Log(bool error, string source, string message, object[] arguments)
        {
            string text = arguments == null || arguments.Length == 0 ? message : message + " " + string.Join(",", arguments);
            Console.Out.WriteLine("{0:HH:mm:ss.fff} {1} {2}: {3}", DateTime.Now, error ? "ERROR" : "INFO ", source, text);
        }

        public object RegisterReceiver(MessageReceiver receiver, MessageIdFilter filter)
        {
            var registration = new Registration { Receiver = receiver, MessageId = filter.MessageId };
            lock (_lock)
            {
                _receivers.Add(registration);
            }
            return registration;
        }

        public void UnRegisterReceiver(object registration)
        {
            lock (_lock)
            {
                _receivers.Remove(registration as Registration);
            }
        }

        public void SendMessage(Message message)
        {
            SendMessage(message, null, null);
        }

        public void SendMessage(Message message, FQID destination, FQID sender)
        {
            List<Registration> receivers;
            lock (_lock)
            {
                receivers = _receivers.Where(r => r.MessageId == message.MessageId).ToList();
            }
            foreach (Registration registration in receivers)
            {
                registration.Receiver(message, destination, sender);
            }
        }

        /// <summary>
        /// Both PostMessage overloads here call SendMessage, so every matching receiver runs on the
        /// caller's thread before the call returns. In the host API, posting a message is
        /// asynchronous and returns without waiting for receivers.
        /// </summary>
        public void PostMessage(Message message, FQID destination)
        {
            SendMessage(message, destination, null);
        }

        public void PostMessage(Message message, FQID destination, FQID sender)
        {
            SendMessage(message, destination, sender);
        }

        private class Registration
        {
            public MessageReceiver Receiver;
            public string MessageId;
        }
    }
}
