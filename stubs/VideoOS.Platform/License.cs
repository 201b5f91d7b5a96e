// Stand-in for the host API's licensing. The licence server is not had here, so GetLicense always
// answers null; reserved licences are kept in a file so that a restart finds them again.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace VideoOS.Platform.License
{
    public class LicenseItem
    {
    }

    public class LicenseInformation
    {
        public Guid PluginId { get; set; }
        public int Counter { get; set; }
        public string CustomData { get; set; }
        public string LicenseType { get; set; }
        public string Name { get; set; }
        public DateTime Expire { get; set; }
        public bool TrialMode { get; set; }
        public Collection<LicenseItem> ItemIdentifications { get; set; }
    }

    public class LicenseManager
    {
        private readonly ReservedLicenseManager _reserved = new ReservedLicenseManager();

        public ReservedLicenseManager ReservedLicenseManager
        {
            get { return _reserved; }
        }

        /// <summary>
        /// The licence server's answer; this stand-in has none to give.
        /// </summary>
        public LicenseInformation GetLicense(Guid pluginId, string licenseType)
        {
            return null;
        }
    }

    public class ReservedLicenseManager
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<LicenseInformation>));

        public ReservedLicenseManager()
        {
            FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VideoOS.Platform", "ReservedLicenses.xml");
        }

        /// <summary>
        /// The file the saved licences are kept in.
        /// </summary>
        public string FilePath { get; set; }

        public LicenseInformation GetLicenseInformation(Guid pluginId, string licenseType)
        {
            return Load().FirstOrDefault(l => l.PluginId == pluginId && l.LicenseType == licenseType);
        }

        public void SaveLicenseInformation(LicenseInformation license)
        {
            List<LicenseInformation> licenses = Load();
            licenses.RemoveAll(l => l.PluginId == license.PluginId && l.LicenseType == license.LicenseType);
            licenses.Add(license);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                Serializer.Serialize(stream, licenses);
            }
        }

        private List<LicenseInformation> Load()
        {
            if (!File.Exists(FilePath))
                return new List<LicenseInformation>();
            using (var stream = File.OpenRead(FilePath))
            {
                return (List<LicenseInformation>)Serializer.Deserialize(stream);
            }
        }
    }
}
