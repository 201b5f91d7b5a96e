/*
 * Defines the Net2 event types the panel can map, and the shared static list that holds them. Each
 * type has an id, a display name and a flag saying whether it is offered.
 */
namespace AccessControl.Panels
{
    public partial class EventMapping
    {
        public class Net2EventType
        {

            internal Net2EventType(int id, string name, bool show)
            {
                Id = id;
                // Appends the id to the name, so (14, "Door Closed") becomes "Door Closed (14)",
                // which ToString also returns for display and sorting.
                Name = string.Format("{0} ({1})",name,id);
                Show = show;
            }

            #region Interface

            public int Id { get; private set; }
            public string Name { get; private set; }
            public override string ToString()
            {
                return Name;
            }

            private bool _show;

            public bool Show
            {
                get { return _show; }
                private set { _show = value; }
            }

            #endregion
        }

        #region Static

        public static readonly System.Collections.Generic.List<Net2EventType> Net2Events = new System.Collections.Generic.List<Net2EventType>();

        #endregion
    }
}
