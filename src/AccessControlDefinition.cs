/*
 * Describes a plugin to the VideoOS platform: fixed identity properties, a tree of item kinds with
 * a server kind above a door kind, the security actions and map context menus of each, one
 * background plugin, license requests and a help page. Init builds the node tree, the menus and
 * the background plugin list, so ItemNodes, BackgroundPlugins and MapAlarmContextMenuList return
 * null until it has run. The two menu collections and the tree images are static, so every
 * instance shares them and each Init call replaces the menus. The action id strings declared here
 * tie security actions and menu entries together.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using AccessControl.Admin;
using AccessControl.Properties;
using AccessControl.Panels;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.License;
using System.Drawing.Imaging;
using VideoOS.Platform.Util;
using VideoOS.Platform.Admin;
using AccessControl.Background;

namespace AccessControl
{
    public class AccessControlDefinition : PluginDefinition
    {
        internal const string ServerLicenseId = "MIP-PaxtonIntegrationLicense";
        internal const string CameraCount = "CameraCount";
        /// <summary>
        /// RelatedFQIDi and XMLi are format templates: string.Format with an index fills {0}, so
        /// index 3 gives RelatedFQID3 and XML3, while XMLUnadorned is the XML key with no index.
        /// </summary>
        internal const string RelatedFQIDi = "RelatedFQID{0}";
        internal const string XMLi = "XML{0}";
        internal const string XMLUnadorned = "XML";

        internal const string ServerDefault = "LocalHost";
        internal const string UserDefault = "OEM Client";
        internal const int UserDefaultId = -2;
        internal const int RemotePort = 8025;

        /// <summary>
        /// Action ids shared by security actions and map context menu entries; the server uses the
        /// plural SILENCEALARMS and the door the singular SILENCEALARM, so they are two distinct
        /// permissions.
        /// </summary>
        internal const string SilenceAlarms = "SILENCEALARMS";
        internal const string SilenceAlarm = "SILENCEALARM";
        internal const string InitiateLockdown = "INITIATELOCKDOWN";
        internal const string EndLockdown = "ENDLOCKDOWN";
        internal const string OpenDoor = "OPENDOOR";
        internal const string CloseDoor = "CLOSEDOOR";

        /// <summary>
        /// Granted to both the server kind and the door kind through the shared list built in Init.
        /// </summary>
        private const string GenericWrite = "GENERIC_WRITE";
        private const string GenericRead = "GENERIC_READ";

        internal const string Net2EventPrefix = "Net2 ";

        internal const string PaxtonDeviceNode = "PaxtonDevice";
        internal const string MileEventFqid = "MileEventFqid";

        /// <summary>
        /// The icons are rendered once to 16 by 16 bitmaps when the type loads, and reused for the
        /// tree nodes and the plugin Icon.
        /// </summary>
        private static readonly Image _treeNodeDoorImage = new Icon(Resources.MapDoor, 16, 16).ToBitmap();
        private static readonly Image _topTreeNodeImage = new Icon(Resources.Net2_Normal, 16, 16).ToBitmap();
        /// <summary>
        /// Returned by Id and placed in every FQID made by the factory method below.
        /// </summary>
        internal static Guid AccessControlPluginId = new Guid("8A08B02A-0A4B-4470-B572-A7249337788B");

        /// <summary>
        /// Kinds of the two node levels; the door kind is registered with the server kind as its
        /// parent.
        /// </summary>
        internal static Guid AccessControlServerKind = new Guid("D9772FB4-C6DB-4ACC-A02E-D81EBD2D2E57");
        internal static Guid AccessControlDoorKind = new Guid("C8CB0D8C-3659-4D3C-A2F2-7BEA29843B7E");
        private UserControl _treeNodeInfoUserControl;
        private static Collection<MapAlarmContextMenu> _Net2DoorMenu;
        private static Collection<MapAlarmContextMenu> _Net2ServerMenu;
        private List<ItemNode> _itemNodes;
        private List<BackgroundPlugin> _backgroundPlugins;

        internal static string SERVER = "SERVER";
        internal static string PORT = "PORT";
        internal static string USER = "USER";
        internal static string PASSWORD = "PASSWORD";
        internal static string DOOR = "DOOR";
        internal static string SERIAL = "SERIAL";
        internal static string systemName = "Paxton";

        /// <summary>
        /// One static ServerId built from RemotePort and the server kind, shared by every FQID the
        /// method below makes.
        /// </summary>
        private static readonly ServerId ServerId = new ServerId("Net2 Access Control", "Room for IP here", RemotePort, AccessControlServerKind);

        /// <summary>
        /// Builds an identifier from the shared ServerId, the plugin id, an empty Guid and no
        /// folder, so calls differ only by the kind passed in.
        /// </summary>
        public static FQID PaxtonFqid(Guid kind)
        {
            return new FQID(ServerId, Guid.Empty, AccessControlPluginId, FolderType.No, kind);
        }

        /// <summary>
        /// Event mappings load first; the item tree built at the end refers to the action lists and
        /// menus made just before it, so these steps keep this order.
        /// </summary>
        public override void Init()
        {
            // Load the alarm event mappings
            EventMapping.LoadAlarms();

            // The same two shared entries are appended to both the server and the door lists, so
            // each kind ends with five actions: its own three plus Manage and Read.
            List<SecurityAction> sharedSecurityActions = new List<SecurityAction>
                {
                   
                    new SecurityAction(GenericWrite, "Manage"),
                    new SecurityAction(GenericRead, "Read")
                    
                };
            List<SecurityAction> serverSecurityActions = new List<SecurityAction>
                {
                    new SecurityAction(SilenceAlarms, "Silence alarms"),
                    new SecurityAction(InitiateLockdown, "Initiate lockdown"),
                    new SecurityAction(EndLockdown, "End lockdown")
                    
                };
            serverSecurityActions.AddRange(sharedSecurityActions);

            List<SecurityAction> doorSecurityActions = new List<SecurityAction>
                {
                    new SecurityAction(OpenDoor, "Open door"),
                    new SecurityAction(CloseDoor, "Close door"),
                    new SecurityAction(SilenceAlarm, "Silence alarm")
                    
                };
            doorSecurityActions.AddRange(sharedSecurityActions);

            // server menu items
            Icon emptyIcon = null;
            // Each entry's command id is one of the action constants also used for security
            // actions: server entries use the server's three, door entries the door's three.
            _Net2ServerMenu = new Collection<MapAlarmContextMenu>
                                               {
                                                   new MapAlarmContextMenu("Silence alarms", SilenceAlarms, emptyIcon),
                                                   new MapAlarmContextMenu("Initiate lockdown", InitiateLockdown, emptyIcon),
                                                   new MapAlarmContextMenu("End lockdown", EndLockdown, emptyIcon)
                                               };

            _Net2DoorMenu = new Collection<MapAlarmContextMenu>
                                               {
                                                   new MapAlarmContextMenu("Open door", OpenDoor, emptyIcon),
                                                   new MapAlarmContextMenu("Close door", CloseDoor, emptyIcon),
                                                   new MapAlarmContextMenu("Silence alarm", SilenceAlarm, emptyIcon)
                                               };

            
            {
                _itemNodes = new List<ItemNode>();
                {
                    // An empty parent Guid puts the server kind at the root; its child list holds
                    // the door node, and each level gets its own item manager.
                    ItemNode node = new ItemNode(
                                           AccessControlServerKind,
                                           Guid.Empty,
                                           "Net2 Server",
                                           _topTreeNodeImage,
                                           "Net2 Servers",
                                           _topTreeNodeImage,
                                           Category.Videoandmore, true,
                                           ItemsAllowed.Managed,
                                           new PaxtonSystemManager(AccessControlServerKind),
                                           new List<ItemNode>
                                              {
                                                  new ItemNode(AccessControlDoorKind,
                                                               AccessControlServerKind, "Door", 
                                                               _treeNodeDoorImage, "Doors", _treeNodeDoorImage, 
                                                               Category.Videoandmore, true,
                                                               ItemsAllowed.Managed,
                                                               new AccessControlDoorItemManager(AccessControlDoorKind, AccessControlServerKind), null
                                                                   ){
                                                                        // Doors get the door map icon, menu and security
                                                                        // actions; the null child list makes them the leaves
                                                                        // of the tree.
                                                                        MapIcon = Resources.MapDoor,
                                                                        ContextMenu =  _Net2DoorMenu,
                                                                        SecurityActions = doorSecurityActions
                                                                   }
                                              })
                                           {
                                               MapIcon = Resources.AccessController,
                                               ContextMenu =  _Net2ServerMenu,
                                               SecurityActions = serverSecurityActions
                                           };

                    _itemNodes.Add(node);
                    // The list is created here, so BackgroundPlugins returns null before Init has
                    // run.
                    _backgroundPlugins = new List<BackgroundPlugin>
                    {
                        new AccessControlBackgroundplugin()
                    }; //background plugins



                }
            }
        }

        public override Guid Id
        {
            get { return AccessControlPluginId; }
        }

        public override Guid SharedNodeId
        {
            get { return Guid.Empty; }
        }

        public override string Name
        {
            get { return "Paxton Integration"; }
        }

        public override string Manufacturer
        {
            get { return "Contoso Video ApS"; }
        }

        public override string VersionString
        {
          get { return "1.1.1.0"; }
        }

        public override Image Icon
        {
            get { return _topTreeNodeImage; }
        }

        public override List<ItemNode> ItemNodes
        {
            get { return _itemNodes; }
        }

        public override UserControl GenerateUserControl()
        {
            // Each call makes a new help page, and the field keeps only the latest one.
            _treeNodeInfoUserControl = new HelpPage();
            return _treeNodeInfoUserControl;
        }

        public override Collection<LicenseInformation> PluginLicenseRequest
        {
            // Asks the license handler on every read; nothing is cached here.
            get { return PaxtonLicenseHandler.GetLicenseInformations(); }
        }

        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get
            {
                return null;
            }
        }

        public override List<OptionsDialogPlugin> OptionsDialogPlugins
        {
            get
            {
                return null;
            }
        }

        public override List<BackgroundPlugin> BackgroundPlugins
        {
            get { return _backgroundPlugins; }
        }

        /// <summary>
        /// Only the door menu is exposed here, not the server menu.
        /// </summary>
        internal static Collection<MapAlarmContextMenu> MapAlarmContextMenuList
        {
            get { return _Net2DoorMenu; }
        }
    }
}
