// Stand-in for the host API's items and their identities (Item, FQID, ServerId, Kind): a plain
// version with only the members that the plug-in, the host stand-in and the tests call.
using System;
using System.Collections.Generic;
using System.Xml;

namespace VideoOS.Platform
{
    public enum FolderType { No }

    public enum HasRelated { No, Yes }

    public enum HasChildren { No, Yes }

    /// <summary>
    /// The kinds of the host's own items.
    /// </summary>
    public static class Kind
    {
        public static readonly Guid Camera = new Guid("5135BA21-F1DC-4321-806A-6CE2017343C0");
        public static readonly Guid Microphone = new Guid("A9D8DE5E-C6F2-4C58-A3C6-5F0C8EBE1C5A");
        public static readonly Guid Output = new Guid("2D2A4F0B-8F4E-4E55-9F43-3C5D0C1E6E1B");
        public static readonly Guid TriggerEvent = new Guid("0A7D7D8B-1C6E-4D0A-9B3E-7E6C2F1D4B11");
        public static readonly Guid User = new Guid("6E7B1C2A-3D4F-4A5B-8C9D-0E1F2A3B4C5D");
        public static readonly Guid Server = new Guid("F2C6B7E1-0D3A-4B8C-9E5F-1A2B3C4D5E6F");
    }

    /// <summary>
    /// The server an item lives on; equal when all its parts are equal.
    /// </summary>
    public class ServerId
    {
        public ServerId(string serverType, string host, int port, Guid id)
        {
            ServerType = serverType;
            Host = host;
            Port = port;
            Id = id;
        }

        public string ServerType { get; private set; }
        public string Host { get; private set; }
        public int Port { get; private set; }
        public Guid Id { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ServerId;
            return other != null && other.ServerType == ServerType && other.Host == Host && other.Port == Port && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    /// <summary>
    /// Identifies an item; equal by value and written to and read from XML.
    /// </summary>
    public class FQID
    {
        public FQID(ServerId serverId, Guid parentId, Guid objectId, FolderType folderType, Guid kind)
        {
            ServerId = serverId;
            ParentId = parentId;
            ObjectId = objectId;
            ObjectIdString = "";
            FolderType = folderType;
            Kind = kind;
        }

        public FQID(ServerId serverId, Guid parentId, string objectIdString, FolderType folderType, Guid kind)
            : this(serverId, parentId, Guid.Empty, folderType, kind)
        {
            ObjectIdString = objectIdString;
        }

        /// <summary>
        /// Reads the XML that ToXmlNode writes.
        /// </summary>
        public FQID(string xml)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(xml);
            XmlElement root = doc.DocumentElement;
            var server = (XmlElement)root.SelectSingleNode("ServerId");
            ServerId = new ServerId(server.GetAttribute("type"), server.GetAttribute("host"),
                int.Parse(server.GetAttribute("port")), new Guid(server.GetAttribute("id")));
            ParentId = new Guid(root.SelectSingleNode("ParentId").InnerText);
            ObjectId = new Guid(root.SelectSingleNode("ObjectId").InnerText);
            ObjectIdString = root.SelectSingleNode("ObjectIdString").InnerText;
            FolderType = (FolderType)Enum.Parse(typeof(FolderType), root.SelectSingleNode("FolderType").InnerText);
            Kind = new Guid(root.SelectSingleNode("Kind").InnerText);
        }

        public ServerId ServerId { get; private set; }
        public Guid ParentId { get; private set; }
        public Guid ObjectId { get; private set; }
        public string ObjectIdString { get; set; }
        public FolderType FolderType { get; private set; }
        public Guid Kind { get; private set; }

        public XmlNode ToXmlNode()
        {
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("FQID");
            XmlElement server = doc.CreateElement("ServerId");
            server.SetAttribute("type", ServerId.ServerType);
            server.SetAttribute("host", ServerId.Host);
            server.SetAttribute("port", ServerId.Port.ToString());
            server.SetAttribute("id", ServerId.Id.ToString());
            root.AppendChild(server);
            AddElement(root, "ParentId", ParentId.ToString());
            AddElement(root, "ObjectId", ObjectId.ToString());
            AddElement(root, "ObjectIdString", ObjectIdString ?? "");
            AddElement(root, "FolderType", FolderType.ToString());
            AddElement(root, "Kind", Kind.ToString());
            doc.AppendChild(root);
            return root;
        }

        private static void AddElement(XmlElement parent, string name, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = value;
            parent.AppendChild(element);
        }

        public override bool Equals(object obj)
        {
            var other = obj as FQID;
            return other != null && Equals(other.ServerId, ServerId) && other.ParentId == ParentId &&
                   other.ObjectId == ObjectId && (other.ObjectIdString ?? "") == (ObjectIdString ?? "") &&
                   other.FolderType == FolderType && other.Kind == Kind;
        }

        public override int GetHashCode()
        {
            return ObjectId.GetHashCode() ^ Kind.GetHashCode() ^ (ObjectIdString ?? "").GetHashCode();
        }
    }

    /// <summary>
    /// An item of the host or of a plug-in. Two items are equal when their FQIDs are.
    /// </summary>
    public class Item
    {
        protected HasRelated _hasRelated = HasRelated.No;
        protected HasChildren _anyChildren = HasChildren.No;

        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
            Properties = new Dictionary<string, string>();
        }

        public Item(ServerId serverId, Guid parentId, string objectIdString, string name, FolderType folderType, Guid kind)
            : this(new FQID(serverId, parentId, objectIdString, folderType, kind), name)
        {
        }

        public FQID FQID { get; private set; }
        public string Name { get; set; }
        public Dictionary<string, string> Properties { get; private set; }

        public virtual Item GetParent()
        {
            return null;
        }

        public virtual List<Item> GetChildren()
        {
            return new List<Item>();
        }

        public override bool Equals(object obj)
        {
            var other = obj as Item;
            return other != null && FQID.Equals(other.FQID);
        }

        public override int GetHashCode()
        {
            return FQID.GetHashCode();
        }
    }
}
