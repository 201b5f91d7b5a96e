// Stand-in for the host API's permissions: an action is allowed on a registered item when the
// item's kind lists it among its security actions, which the host stand-in registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VideoOS.Platform
{
    public class SecurityAction
    {
        /// <summary>
        /// The display name is dropped in this stub, whereas the MIP SDK's SecurityAction keeps it
        /// as DisplayName.
        /// </summary>
        public SecurityAction(string action, string displayName)
        {
            Action = action;
        }

        public string Action { get; private set; }
    }

    public class NotAuthorizedMIPException : Exception
    {
        public NotAuthorizedMIPException(string message)
            : base(message)
        {
        }
    }

    public static class SecurityAccess
    {
        private static readonly object Lock = new object();
        private static readonly Dictionary<Guid, List<SecurityAction>> ActionsOfKind = new Dictionary<Guid, List<SecurityAction>>();
        private static readonly HashSet<FQID> Registered = new HashSet<FQID>();

        public static void RegisterSecurityActions(Guid kind, IEnumerable<SecurityAction> actions)
        {
            lock (Lock)
            {
                ActionsOfKind[kind] = actions.ToList();
            }
        }

        public static void RegisterItem(Item item)
        {
            lock (Lock)
            {
                Registered.Add(item.FQID);
            }
        }

        public static void UnregisterItem(Item item)
        {
            lock (Lock)
            {
                Registered.Remove(item.FQID);
            }
        }

        public static void CheckPermission(Item item, string action)
        {
            CheckPermission(item, action, "");
        }

        public static void CheckPermission(Item item, string action, string user)
        {
            lock (Lock)
            {
                List<SecurityAction> actions;
                if (!Registered.Contains(item.FQID))
                    throw new NotAuthorizedMIPException(string.Format("{0} is not registered for security", item.Name));
                if (!ActionsOfKind.TryGetValue(item.FQID.Kind, out actions) || actions.All(a => a.Action != action))
                    throw new NotAuthorizedMIPException(string.Format("{0} is not allowed on {1}", action, item.Name));
            }
        }
    }
}
