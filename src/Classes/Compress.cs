using System;
using System.IO;
using System.IO.Compression;

namespace AccessControl.Classes
{
    /// <summary>
    /// Packs XML into the text of an item property and back.
    /// </summary>
    public static class Compress
    {
        /// <summary>
        /// Deflates the stream from its current position to the end, as Base64 text.
        /// </summary>
        public static string Deflate(Stream stream)
        {
            using (var packed = new MemoryStream())
            {
                using (var deflate = new DeflateStream(packed, CompressionMode.Compress))
                {
                    stream.CopyTo(deflate);
                }
                return Convert.ToBase64String(packed.ToArray());
            }
        }

        /// <summary>
        /// Gives back the text that Deflate packed, with its byte order mark taken off.
        /// </summary>
        public static string InflateXml(string packed)
        {
            using (var deflate = new DeflateStream(new MemoryStream(Convert.FromBase64String(packed)), CompressionMode.Decompress))
            using (var reader = new StreamReader(deflate, true))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
