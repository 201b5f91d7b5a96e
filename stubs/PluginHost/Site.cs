// Part of the host stand-in: reads the site file into the host's own items and seeds the Net2
// server stand-in.
using System;
using System.Collections.Generic;
using System.Xml;
using Paxton.Net2.OemClientLibrary;
using VideoOS.Platform;

namespace PluginHost
{
    internal class SiteItem : Item
    {
        private readonly List<Item> _children = new List<Item>();

        public SiteItem(ServerId serverId, Guid parentId, Guid kind, string name)
            : base(new FQID(serverId, parentId, Guid.NewGuid(), FolderType.No, kind), name)
        {
        }

        public List<Item> Children
        {
            get { return _children; }
        }

        public override List<Item> GetChildren()
        {
            return new List<Item>(_children);
        }
    }

    internal static class Site
    {
        /// <summary>
        /// Adds the site's servers to the host's configuration and starts its Net2 server.
        /// Gives the server id of the first recording server and the Net2 server.
        /// </summary>
        public static Net2Server Load(string path, out ServerId hostServerId)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.Load(path);
            hostServerId = null;
            foreach (XmlElement server in doc.SelectNodes("/site/server"))
            {
                var serverId = new ServerId(server.GetAttribute("type"), server.GetAttribute("host"),
                    int.Parse(server.GetAttribute("port")), Guid.NewGuid());
                hostServerId = hostServerId ?? serverId;
                var serverItem = new SiteItem(serverId, Guid.Empty, Kind.Server, server.GetAttribute("name"));
                foreach (XmlElement device in server.SelectNodes("*"))
                {
                    var item = new SiteItem(serverId, serverItem.FQID.ObjectId, KindOf(device.Name), device.GetAttribute("name"));
                    foreach (XmlElement ev in device.SelectNodes("event"))
                        item.Children.Add(new SiteItem(serverId, item.FQID.ObjectId, Kind.TriggerEvent, ev.GetAttribute("name")));
                    serverItem.Children.Add(item);
                }
                Configuration.Instance.AddSystemItem(serverItem);
            }

            var net2 = (XmlElement)doc.SelectSingleNode("/site/net2");
            var net2Server = new Net2Server(net2.GetAttribute("address"), int.Parse(net2.GetAttribute("port")), net2.GetAttribute("password"));
            foreach (XmlElement acu in net2.SelectNodes("acu"))
                net2Server.AddAcu(int.Parse(acu.GetAttribute("serial")), acu.GetAttribute("name"));
            return net2Server;
        }

        private static Guid KindOf(string element)
        {
            switch (element)
            {
                case "camera":
                    return Kind.Camera;
                case "microphone":
                    return Kind.Microphone;
                case "output":
                    return Kind.Output;
                default:
                    return Kind.TriggerEvent;
            }
        }
    }
}
