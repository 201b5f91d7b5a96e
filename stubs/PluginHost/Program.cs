// The host stand-in, the project's start: it loads the plug-in as the video management host does,
// shows its items in one window, plays the Net2 server and prints what the plug-in sends.
//
// Typed lines on standard input, for scripted runs:
//   access <serial> <event id>      a Net2 access event on an ACU
//   status <serial> <status>        a Net2 status change on an ACU
//   net2 down | net2 up [reauth]    the Net2 server drops or restores the connection
//   command <item name> <COMMAND>   an operator command to a Net2 server or door item
//   quit                            closes the window
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using AccessControl;
using Paxton.Net2.OemClientLibrary;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;
using VideoOS.Platform.License;
using VideoOS.Platform.Messaging;
using Message = VideoOS.Platform.Messaging.Message;

namespace PluginHost
{
    internal static class Program
    {
        private static Net2Server _net2Server;
        private static PluginDefinition _definition;
        private static HostForm _form;

        [STAThread]
        private static void Main(string[] args)
        {
            string sitePath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site.xml");
            ServerId hostServerId;
            _net2Server = Site.Load(sitePath, out hostServerId);
            EnvironmentManager.Instance.Mode = Mode.ClientLive;
            EnvironmentManager.Instance.RegisterReceiver(PrintEvent, new MessageIdFilter(MessageId.Server.NewEventCommand));
            EnvironmentManager.Instance.RegisterReceiver(PrintTrigger, new MessageIdFilter(MessageId.Control.TriggerCommand));

            _definition = new AccessControlDefinition();
            List<BackgroundPlugin> services = Load(_definition);

            Application.EnableVisualStyles();
            _form = new HostForm(_definition, hostServerId);
            _form.Shown += (sender, e) => new Thread(ReadCommands) { Name = "StandardInput", IsBackground = true }.Start();
            Application.Run(_form);

            foreach (BackgroundPlugin plugin in services)
                plugin.Close();
            foreach (ItemNode node in HostForm.AllNodes(_definition.ItemNodes))
                node.ItemManager.Close();
            _definition.Close();
            Console.Out.WriteLine("Closed");
        }

        /// <summary>
        /// Loads the plug-in as the host does: its definition, item managers and licence request,
        /// then the background plugins that run in the event service, which it gives back.
        /// </summary>
        internal static List<BackgroundPlugin> Load(PluginDefinition definition)
        {
            definition.Init();
            foreach (ItemNode node in HostForm.AllNodes(definition.ItemNodes))
            {
                SecurityAccess.RegisterSecurityActions(node.Kind, node.SecurityActions);
                node.ItemManager.Init();
            }
            // Licence requests are only printed here, so nothing is granted or refused for them,
            // unlike the real host, which acts on each request.
            foreach (LicenseInformation licence in definition.PluginLicenseRequest)
                Console.Out.WriteLine("LICENCE {0}: {1}, expires {2:u}", licence.Name, licence.TrialMode ? "trial" : "not a trial", licence.Expire);
            // Background plugins meant for the event service run here in the same process as the
            // window, whereas the real host runs them inside its event server.
            var services = definition.BackgroundPlugins.Where(p => p.TargetEnvironments.Contains(EnvironmentType.Service)).ToList();
            foreach (BackgroundPlugin plugin in services)
                plugin.Init();
            return services;
        }

        private static void ReadCommands()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                try
                {
                    Run(line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("Command failed: " + e.Message);
                }
            }
        }

        private static void Run(string[] words)
        {
            if (words.Length == 0)
                return;
            switch (words[0])
            {
                case "access":
                    _net2Server.RaiseAccessEvent(int.Parse(words[1]), short.Parse(words[2]));
                    break;
                case "status":
                    _net2Server.RaiseStatusChange(int.Parse(words[1]), short.Parse(words[2]));
                    break;
                case "net2" when words.Length > 1 && words[1] == "down":
                    _net2Server.GoDown();
                    break;
                case "net2" when words.Length > 1 && words[1] == "up":
                    _net2Server.GoUp(words.Length > 2 && words[2] == "reauth");
                    break;
                case "command" when words.Length > 2:
                    string name = string.Join(" ", words.Skip(1).Take(words.Length - 2));
                    Item item = HostForm.AllNodes(_definition.ItemNodes).SelectMany(n => n.ItemManager.GetItems()).FirstOrDefault(i => i.Name == name);
                    if (item == null)
                        Console.Out.WriteLine("No item named " + name);
                    else
                        HostForm.SendCommand(item, words[words.Length - 1]);
                    break;
                case "quit":
                    _form.BeginInvoke(new Action(_form.Close));
                    break;
                default:
                    Console.Out.WriteLine("Commands: access <serial> <event id>, status <serial> <status>, net2 down, net2 up [reauth], command <item name> <COMMAND>, quit");
                    break;
            }
        }

        private static string NameOf(FQID fqid)
        {
            Item item = fqid == null ? null : Configuration.Instance.GetItem(fqid);
            return item != null ? item.Name : "?";
        }

        private static object PrintEvent(Message message, FQID destination, FQID sender)
        {
            var analyticsEvent = message.Data as AnalyticsEvent;
            if (analyticsEvent != null)
            {
                Console.Out.WriteLine("NewEventCommand \"{0}\" on {1}, devices: {2}", analyticsEvent.EventHeader.Message,
                    analyticsEvent.EventHeader.Source.Name, string.Join(", ", analyticsEvent.ReferenceList.Select(r => NameOf(r.FQID))));
            }
            return null;
        }

        private static object PrintTrigger(Message message, FQID destination, FQID sender)
        {
            Console.Out.WriteLine("TriggerCommand to {0}{1}{2}{3}", NameOf(destination),
                sender != null ? " from " + NameOf(sender) : "",
                message.RelatedFQID != null ? " for " + NameOf(message.RelatedFQID) : "",
                message.Data != null ? ": " + message.Data : "");
            return null;
        }
    }
}
