using VideoOS.Platform;

namespace AccessControl.Admin
{
    /// <summary>
    /// A door item that knows the server item it was made or listed under.
    /// </summary>
    public class DoorItem : Item
    {
        private readonly Item _parentItem;

        public DoorItem(FQID fqid, string name, Item parentItem)
            : base(fqid, name)
        {
            _parentItem = parentItem;
        }

        /// <summary>
        /// Wraps a stored door item, sharing its name and properties.
        /// </summary>
        public DoorItem(Item item, Item parentItem)
            : this(item.FQID, item.Name, parentItem)
        {
            foreach (var property in item.Properties)
            {
                Properties[property.Key] = property.Value;
            }
        }

        public override Item GetParent()
        {
            return _parentItem;
        }
    }
}
