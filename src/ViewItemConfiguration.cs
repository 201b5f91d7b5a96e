/*
 * Holds a view item's stored configuration as two XML strings and turns the event mapping string
 * into a Hashtable of EventMapping objects. The XmlNode constructor reads both strings from
 * iteminfo, unescapes them, and parses the mapping string into the table; SerializeViewItem writes
 * the strings back, and the writer escapes them again. Assigning EventMappingTable goes the other
 * way: it writes the table out as mapping XML and stores that as the new string. The table and the
 * mapping string are kept in step only by that setter and the constructor.
 */
using System;
using System.Xml;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using System.IO;
using VideoOS.Platform;
using AccessControl.Classes;

namespace AccessControl
{
    public class ViewItemConfiguration
    {
        public const string XmlLess = "&lt;";
        public const string XmlMore = "&gt;";

        /// <summary>
        /// Its level comes from application configuration; SerializeViewItem traces only at Info or
        /// above.
        /// </summary>
        public static readonly TraceSwitch myTraceSwitch =
                new TraceSwitch("myTraceSwitch", "Paxton Plugin Admin Trace Switch");

        private string _sPaxtonToMilestoneXml = "";
        private string _sEventMapXml = "";
        private Hashtable _eventMappings = new Hashtable();

        public ViewItemConfiguration()
        {
        }

        /// <summary>
        /// Return the inner text of the Node as seen in an XML editor.
        /// We have to replace the &lt;, &gt; and &amp; strings
        /// </summary>
        /// <param name="node">XML node for inner XML </param>
        /// <returns>The Inner XML as seen in an XML editor</returns>
        private static string InnerXml(XmlNode node)
        {
            // Stored XML comes back escaped inside its element; unescaping brings back markup that
            // XmlDocument can parse. The ampersand goes last, so that "&amp;lt;" becomes "&lt;".
            return node.InnerXml.Replace(XmlLess, "<").Replace(XmlMore, ">").Replace("&amp;", "&");
        }

        /// <summary>
        /// Internalize the fields _sPaxtonToMilestoneXml and _sEventMapXml
        /// </summary>
        /// <param name="viewItemNode">The view item - not camera item.</param>
        public ViewItemConfiguration(XmlNode viewItemNode)
        {
            // A null node or mapping XML that does not parse lands in the catch and shows a
            // message box; whatever was read before the failure is kept, and the table may be
            // empty.
            try
            {
                XmlNode node = viewItemNode.SelectSingleNode("iteminfo/paxtontomilestone");
                // A missing element gives an empty string, which BuildEventMappingTable takes to
                // mean no mappings.
                _sPaxtonToMilestoneXml = node != null ? InnerXml(node) : "";

                node = viewItemNode.SelectSingleNode("iteminfo/EventMapping");
                _sEventMapXml = node != null ? InnerXml(node) : "";

                BuildEventMappingTable();
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format("No Plugin server side configuration found {0}.", e.Message));
            }
        }

        /// <summary>
        /// Serialize iteminfo, paxtontomilestone and EventMapping
        /// </summary>
        /// <param name="xmlTextWriter"></param>
        public void SerializeViewItem(XmlTextWriter xmlTextWriter)
        {
            xmlTextWriter.WriteStartElement("iteminfo");
            // WriteElementString escapes markup in the text, so the XML is stored as escaped
            // content, which the XmlNode constructor unescapes on reading.
            xmlTextWriter.WriteElementString("paxtontomilestone", _sPaxtonToMilestoneXml);
            xmlTextWriter.WriteElementString("EventMapping", _sEventMapXml);
            xmlTextWriter.WriteEndElement();

            Trace.WriteLineIf(myTraceSwitch.TraceInfo,
                              string.Format("ViewItemConfiguration::SerializeViewItem()- Event Mapping: {0}", _sEventMapXml));

        }

        public Hashtable EventMappingTable
        {
            // Returns the same Hashtable object as EventMappings, so edits made through it reach
            // the mapping XML only when this setter runs again.
            get { return EventMappings; }

            set
            {
                EventMappings = value;
                // The writer fills a memory stream that is read back through XmlDocument to get
                // the XML as a string; no declaration is written, since WriteStartDocument is
                // never called.
                var ms = new MemoryStream();
                var xmlTextWriter = new XmlTextWriter(ms, Encoding.UTF32);
                xmlTextWriter.WriteStartElement("EventMapping");
                // A Hashtable gives its values in no set order, so the event elements need not
                // follow insertion order.
                foreach (EventMapping eventMap in EventMappings.Values)
                {
                    xmlTextWriter.WriteStartElement("PaxtonEvent");

                    //<ID>
                    //<EventId>9003</EventId>
                    //</ID>

                    xmlTextWriter.WriteStartElement("ID");
                    xmlTextWriter.WriteElementString("EventId", "" + eventMap.EventId);
                    xmlTextWriter.WriteEndElement();

                    // A mapping with a null list is written with its ID only.
                    if (eventMap.MileEventList != null)
                    {
                        foreach (FQID fqid in eventMap.MileEventList)
                        {
                            xmlTextWriter.WriteStartElement(AccessControlDefinition.MileEventFqid);
                            // WriteRaw inserts the FQID's XML unescaped as child markup, which
                            // BuildEventMappingTable reads back through the element's InnerXml.
                            xmlTextWriter.WriteRaw(fqid.ToXmlNode().OuterXml);
                            xmlTextWriter.WriteEndElement();
                        }
                    }

                    xmlTextWriter.WriteEndElement();
                }

                xmlTextWriter.WriteEndElement();

                // The flush moves buffered output into the stream, and the position goes back to
                // the start, because Load reads from the current position and would otherwise find
                // nothing.
                xmlTextWriter.Flush();

                ms.Position = 0;
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(ms);

                _sEventMapXml = xmlDoc.OuterXml;
            }
        }

        public Hashtable EventMappings
        {
            get { return _eventMappings; }
            set { _eventMappings = value; }
        }

        /// <summary>
        /// Take the _sEventMapXml and create a hashtable of Event mappings. The ID field is the Hashtable key
        /// </summary>
        private void BuildEventMappingTable()
        {
            // The table is replaced before any parsing, so empty or unusable XML leaves it empty
            // rather than holding older entries.
            EventMappings = new Hashtable();

            var xmlDocument = new XmlDocument { XmlResolver = null };
            if (Equals(_sEventMapXml, ""))
            {
                return;
            }

            xmlDocument.InnerXml = _sEventMapXml;

            // <EventMapping>
            //     <PaxtonEvent>
            //        <ID>
            //           <EventId>25</EventId>
            //        </ID>
            //        <MileEventFqid>
            //           ... FQID XML ...
            //        </MileEventFqid>
            //     </PaxtonEvent>
            //     -----------------------
            //  Another PaxtonEvent here
            //     -----------------------
            // </EventMapping>

            XmlNode eventMap = xmlDocument.SelectSingleNode("/EventMapping");
            if (eventMap == null)
            {
                return;
            }

            XmlNodeList nodeList = eventMap.SelectNodes("PaxtonEvent");
            if (nodeList == null)
            {
                return;
            }

            foreach (XmlNode node in nodeList)
            {
                try
                {
                    var mileEventList = new System.Collections.Generic.List<FQID>();

                    // Only need the EventId field 
                    XmlNode eventIdNode = node.SelectSingleNode("ID/EventId");
                    if (eventIdNode == null)
                    {
                        continue;
                    }

                    // A non-numeric EventId leaves id at 0 instead of skipping the entry, so text
                    // such as abc maps as event 0.
                    int.TryParse(eventIdNode.InnerText, out int id);

                    XmlNodeList fqidNodes = node.SelectNodes(AccessControlDefinition.MileEventFqid);
                    if (fqidNodes != null)
                    {
                        foreach (XmlNode fqidNode in fqidNodes)
                        {
                            // An FQID whose XML does not parse throws, and the catch below drops
                            // the whole event entry.
                            var fqid = new FQID(fqidNode.InnerXml);
                            mileEventList.Add(fqid);
                        }
                    }

                    EventMapping eventMapping = new EventMapping(
                                                         id,
                                                         "xxx",
                        mileEventList);

                    // The key is the mapping's ID property; Hashtable.Add throws on a duplicate
                    // key, so a later entry with the same ID is logged and dropped and the first
                    // one stays.
                    EventMappings.Add(eventMapping.ID, eventMapping);
                }
                catch (Exception e)
                {
                    // Catching each entry on its own keeps the entries after a bad one.
                    Trace.WriteLine("Invalid XML format:" + e.Message);
                }
            }
        }
    }
}
