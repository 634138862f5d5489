using System.Collections.Generic;
using System.IO;
using Incoming.Tools;
using UnityEngine;

namespace Incoming.Script
{
    /// <summary>
    /// Reads the game's text tables. An encrypted one holds the bytes that Cryption.EncodingDES
    /// made of its lines, as the save file is written. Every line is returned, the header
    /// included.
    /// </summary>
    public static class PELVITIXReader
    {
        /// <summary>
        /// Opens an encrypted file; throws if it does not exist.
        /// </summary>
        public static StreamReader GetPELVITIXFile(string _fullPath)
        {
            return Cryption.DecodingDES(File.ReadAllBytes(_fullPath));
        }

        /// <summary>
        /// All lines of an encrypted file, such as the tables kept under persistentDataPath.
        /// </summary>
        public static string[] readPELVITIXFile(string _fullPath)
        {
            using (StreamReader reader = GetPELVITIXFile(_fullPath))
            {
                return ReadLines(reader);
            }
        }

        /// <summary>
        /// All lines of a TextAsset; plain text (plots, strings) unless _encrypted.
        /// </summary>
        public static string[] readPELVITIXFileInResources(string _resPath, bool _encrypted = false)
        {
            TextAsset asset = Resources.Load<TextAsset>(_resPath);
            if (_encrypted)
            {
                using (StreamReader reader = Cryption.DecodingDES(asset.bytes))
                {
                    return ReadLines(reader);
                }
            }
            using (StringReader reader = new StringReader(asset.text))
            {
                return ReadLines(reader);
            }
        }

        private static string[] ReadLines(TextReader _reader)
        {
            List<string> lines = new List<string>();
            string line;
            while ((line = _reader.ReadLine()) != null)
            {
                lines.Add(line);
            }
            return lines.ToArray();
        }
    }
}
