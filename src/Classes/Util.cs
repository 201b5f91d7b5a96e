using System.Windows.Forms;
using Microsoft.Win32;

namespace AccessControl.Classes
{
    /// <summary>
    /// Settings kept in the current user's registry, and window geometry as text.
    /// </summary>
    public static class Util
    {
        private const string RegistryKey = @"Software\AccessControl";

        /// <summary>
        /// Null when the value has never been stored.
        /// </summary>
        public static string GetRegistryString(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryKey))
            {
                return key == null ? null : key.GetValue(name) as string;
            }
        }

        public static void PutRegistryString(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryKey))
            {
                key.SetValue(name, value);
            }
        }

        /// <summary>
        /// Places the form at "left,top,width,height"; text that is missing or not four numbers
        /// leaves the form where it is.
        /// </summary>
        public static void GeometryFromString(string geometry, Form form)
        {
            if (string.IsNullOrEmpty(geometry))
                return;
            string[] parts = geometry.Split(',');
            int left, top, width, height;
            if (parts.Length != 4 || !int.TryParse(parts[0], out left) || !int.TryParse(parts[1], out top) ||
                !int.TryParse(parts[2], out width) || !int.TryParse(parts[3], out height))
                return;
            form.StartPosition = FormStartPosition.Manual;
            form.SetBounds(left, top, width, height);
        }

        public static string GeometryToString(Form form)
        {
            var bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            return string.Format("{0},{1},{2},{3}", bounds.Left, bounds.Top, bounds.Width, bounds.Height);
        }
    }
}
