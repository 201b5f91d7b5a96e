// Stand-in for the host API's item picker: lists the host's items of one kind and returns the
// one chosen.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VideoOS.Platform.UI
{
    public class ItemPickerForm : Form
    {
        private readonly ListBox _itemListBox = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name", Name = "itemListBox" };
        private readonly Button _okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom, Name = "okButton" };

        public ItemPickerForm()
        {
            Text = "Select item";
            Width = 300;
            Height = 300;
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(_itemListBox);
            Controls.Add(_okButton);
            AcceptButton = _okButton;
            _okButton.Click += (sender, e) => SelectedItem = _itemListBox.SelectedItem as Item ?? SelectedItem;
            _itemListBox.DoubleClick += OnDoubleClick;
        }

        public Guid KindFilter { get; set; }
        public Item SelectedItem { get; set; }

        /// <summary>
        /// A double click accepts the item at once.
        /// </summary>
        public bool AutoAccept { get; set; }

        public void Init()
        {
            _itemListBox.Items.Clear();
            AddItems(Configuration.Instance.GetItems(ItemHierarchy.SystemDefined));
            if (SelectedItem != null)
                _itemListBox.SelectedItem = SelectedItem;
        }

        private void AddItems(IEnumerable<Item> items)
        {
            foreach (Item item in items)
            {
                if (item.FQID.Kind == KindFilter)
                    _itemListBox.Items.Add(item);
                AddItems(item.GetChildren());
            }
        }

        private void OnDoubleClick(object sender, EventArgs e)
        {
            if (AutoAccept && _itemListBox.SelectedItem != null)
            {
                SelectedItem = (Item)_itemListBox.SelectedItem;
                DialogResult = DialogResult.OK;
            }
        }
    }
}
