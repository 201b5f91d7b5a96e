using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AccessControl.Background;
using Microsoft.Win32;
using Paxton.Net2.OemClientLibrary;
using PluginHost;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using Xunit;
using Message = VideoOS.Platform.Messaging.Message;

namespace AccessControl.Tests
{
    [CollectionDefinition("Plugin")]
    public class PluginCollection : ICollectionFixture<PluginFixture>
    {
    }

    /// <summary>
    /// The plug-in loaded by the host stand-in on its site, with one configured Net2 server item
    /// whose system-wide mapping sends "Door forced (92)" to "Door forced alarm".
    /// </summary>
    public class PluginFixture : IDisposable
    {
        /// <summary>
        /// The site's OEM password.
        /// </summary>
        public const string Password = "net2oem";
        private const string SettingsKey = @"Software\AccessControl";
        public readonly ServerId HostServer;
        public readonly AccessControlDefinition Definition = new AccessControlDefinition();
        public readonly Net2Server Net2;
        public readonly Item FrontCamera, BackCamera, Microphone, AlarmEvent, RecordEvent;
        public readonly List<Message> Events = new List<Message>();
        public readonly List<Tuple<Message, FQID, FQID>> Triggers = new List<Tuple<Message, FQID, FQID>>();
        public readonly LogWriter Log = new LogWriter(Console.Out);
        private readonly string _licenceFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        public AccessControlBackgroundplugin Background;
        public Item Server;

        public PluginFixture()
        {
            Console.SetOut(Log);
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            EnvironmentManager.Instance.LicenseManager.ReservedLicenseManager.FilePath = _licenceFile;
            EnvironmentManager.Instance.Mode = Mode.ClientLive;
            Net2 = Site.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site.xml"), out HostServer);
            FrontCamera = Named("Front door camera");
            BackCamera = Named("Back door camera");
            Microphone = Named("Front door microphone");
            AlarmEvent = Named("Door forced alarm");
            RecordEvent = Named("Door forced recording");
            EnvironmentManager.Instance.RegisterReceiver((m, d, s) => Add(Events, m), new MessageIdFilter(MessageId.Server.NewEventCommand));
            EnvironmentManager.Instance.RegisterReceiver((m, d, s) => Add(Triggers, Tuple.Create(m, d, s)), new MessageIdFilter(MessageId.Control.TriggerCommand));
            Background = (AccessControlBackgroundplugin)Program.Load(Definition).Single();

            // The server is saved with its password before the background plugin hears of it, so
            // that its first connection already has the password.
            EnvironmentManager.Instance.EnableConfigurationChangedService = false;
            var manager = ServerNode.ItemManager;
            using (var form = Show(manager.GenerateDetailUserControl()))
            {
                manager.FillUserControl(NewItem(ServerNode, null));
                Find<TextBox>(form, "passwordTextBox").Text = Password;
                Find<Button>(form, "refreshButton").PerformClick();
                Map(Find<Control>(form, "eventMapping"), "Door forced (92)", "Door forced alarm");
                Assert.True(manager.ValidateAndSaveUserControl());
            }
            EnvironmentManager.Instance.EnableConfigurationChangedService = true;
            Connect();
        }

        /// <summary>
        /// The site's own devices and events.
        /// </summary>
        public static IEnumerable<Item> SiteItems
        {
            get { return All(Configuration.Instance.GetItems(ItemHierarchy.SystemDefined), i => i.GetChildren()); }
        }

        private static Item Named(string name)
        {
            return SiteItems.Single(i => i.Name == name);
        }

        public ItemNode ServerNode
        {
            get { return Definition.ItemNodes[0]; }
        }

        public ItemNode DoorNode
        {
            get { return ServerNode.Children[0]; }
        }

        private static object Add<T>(List<T> list, T value)
        {
            lock (list)
            {
                list.Add(value);
            }
            return null;
        }

        public List<T> Since<T>(List<T> list, int count)
        {
            lock (list)
            {
                return list.Skip(count).ToList();
            }
        }

        /// <summary>
        /// Saves the server item again, which makes a background plugin without a client connect.
        /// </summary>
        public void Connect()
        {
            Server = ServerNode.ItemManager.GetItems().Single();
            Configuration.Instance.SaveItemConfiguration(AccessControlDefinition.AccessControlPluginId, Server);
            Wait.Until(() => !AccessControlBackgroundplugin.Disconnected);
        }

        public Item NewItem(ItemNode node, Item parent)
        {
            return HostForm.Create(node, parent, HostServer);
        }

        /// <summary>
        /// Adds a door on the ACU with the devices, as the administrator does, optionally mapping a
        /// Net2 event to a video event for the first device, and saves it.
        /// </summary>
        public Item AddDoor(string acu, Item[] devices, string net2Event = null, string videoEvent = null)
        {
            var manager = DoorNode.ItemManager;
            // The host offers Add only then; without it, a message box would wait for an answer.
            Assert.True(manager.IsContextMenuValid("ADD"));
            using (var form = Show(manager.GenerateDetailUserControl()))
            {
                Item door = NewItem(DoorNode, Server);
                manager.FillUserControl(door);
                var combo = Find<ComboBox>(form, "doorComboBox");
                combo.SelectedItem = combo.Items.Cast<ListViewItem>().Single(i => i.Text == acu);
                foreach (Item device in devices)
                    Pick(form, device);
                if (net2Event != null)
                    MapDevice(form, 0, dialog => Map(dialog, net2Event, videoEvent), "OKButton");
                Assert.True(manager.ValidateAndSaveUserControl());
                return manager.GetItems(Server).Single(d => d.FQID.Equals(door.FQID));
            }
        }

        public void DeleteDoors()
        {
            foreach (Item door in DoorNode.ItemManager.GetItems(Server))
                HostForm.Delete(DoorNode, door);
        }

        /// <summary>
        /// Adds a device through the host's item picker.
        /// </summary>
        public static void Pick(Control control, Item device)
        {
            Modal.Answer(picker =>
            {
                var list = Find<ListBox>(picker, "itemListBox");
                list.SelectedItem = device;
                Find<Button>(picker, "okButton").PerformClick();
            });
            Find<Button>(control, device.FQID.Kind == Kind.Microphone ? "buttonMicrophoneSelect" : "buttonCameraSelect").PerformClick();
        }

        /// <summary>
        /// Opens the event mapping dialog of a device in the door control and leaves it with a
        /// button, after the action.
        /// </summary>
        public static void MapDevice(Control control, int index, Action<Form> action, string button)
        {
            Find<ListView>(control, "cameraListView").Items[index].Selected = true;
            Modal.Answer(dialog =>
            {
                action(dialog);
                Find<Button>(dialog, button).PerformClick();
            });
            Field<ToolStripMenuItem>(control.Controls[0], "mapEventsToolStripMenuItem").PerformClick();
        }

        /// <summary>
        /// Maps a Net2 event to a video event in a mapping panel or dialog, as the user does by
        /// selecting both and pressing ">".
        /// </summary>
        public static void Map(Control owner, string net2Event, string videoEvent)
        {
            var list = Find<ListBox>(owner, "net2ListBox");
            list.ClearSelected();
            list.SelectedIndex = list.Items.Cast<object>().ToList().FindIndex(e => e.ToString() == net2Event);
            var tree = Find<TreeView>(owner, "treeViewMilestoneEvents");
            TreeNode node = Nodes(tree.Nodes).First(n => n.Text == videoEvent);
            owner.GetType().GetMethod("OnEventNodeClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                 .Invoke(owner, new object[] { tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
            Find<Button>(owner, "copyRightButton").PerformClick();
        }

        /// <summary>
        /// The video events that a mapping dialog's tree shows under the Net2 event.
        /// </summary>
        public static IEnumerable<string> Mapped(Form dialog, string net2Event)
        {
            TreeNode mapped = Nodes(Find<TreeView>(dialog, "eventTreeView").Nodes).Single(n => n.Text == net2Event);
            return mapped.Nodes.Cast<TreeNode>().Select(n => n.Text);
        }

        public static IEnumerable<T> All<T>(IEnumerable<T> items, Func<T, IEnumerable<T>> children)
        {
            foreach (T item in items)
            {
                yield return item;
                foreach (T child in All(children(item), children))
                    yield return child;
            }
        }

        public static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            return All(nodes.Cast<TreeNode>(), n => n.Nodes.Cast<TreeNode>());
        }

        /// <summary>
        /// A shown form holding the control, so that its buttons can be clicked.
        /// </summary>
        public static Form Show(Control control)
        {
            var form = new Form { Width = 900, Height = 700 };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            return form;
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The door status flags that the Net2 server reports for an ACU.
        /// </summary>
        public OemClient.DoorStatusFlags DoorStatus(int serial)
        {
            using (var client = new OemClient("localhost", 8025))
            {
                client.AuthenticateUser(AccessControlDefinition.UserDefaultId, Password);
                return (OemClient.DoorStatusFlags)client.ViewDoors(serial).DoorsList().Single().StatusFlag;
            }
        }

        public void Dispose()
        {
            Background.Close();
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            File.Delete(_licenceFile);
        }
    }

    /// <summary>
    /// Keeps what is written to standard output, to be searched by the tests, and passes it on.
    /// </summary>
    public class LogWriter : TextWriter
    {
        private readonly StringBuilder _text = new StringBuilder();
        private readonly TextWriter _next;

        public LogWriter(TextWriter next)
        {
            _next = next;
        }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        public override void Write(char value)
        {
            lock (_text)
            {
                _text.Append(value);
            }
            _next.Write(value);
        }

        public int Length
        {
            get { lock (_text) return _text.Length; }
        }

        public string Since(int position)
        {
            lock (_text)
            {
                return _text.ToString(position, _text.Length - position);
            }
        }

        /// <summary>
        /// Waits until the text written after the position holds the part.
        /// </summary>
        public string WaitFor(int position, string part, int seconds = 10)
        {
            Wait.Until(() => Since(position).Contains(part), seconds);
            return Since(position);
        }
    }

    public static class Wait
    {
        /// <summary>
        /// Waits, keeping this thread's window messages flowing, until the condition holds; fails
        /// after the bound.
        /// </summary>
        public static void Until(Func<bool> condition, int seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "Timed out waiting");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>
    /// Answers the next form that opens on this thread, such as a dialog or message box.
    /// </summary>
    public static class Modal
    {
        public static void Answer(Action<Form> answer)
        {
            var known = Application.OpenForms.Cast<Form>().ToList();
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !known.Contains(f) && f.Visible);
                if (form == null)
                    return;
                timer.Dispose();
                answer(form);
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next message box and gives its text.
        /// </summary>
        public static Func<string> AnswerMessage(DialogResult result)
        {
            string text = null;
            Answer(box =>
            {
                var field = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                text = field != null ? (string)field.GetValue(box) : box.Text;
                box.DialogResult = result;
            });
            return () => text;
        }
    }
}
