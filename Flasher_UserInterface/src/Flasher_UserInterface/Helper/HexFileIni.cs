/*
 * Keeps key=value pairs in a text file under one section header line. Every call reads the whole
 * file into a dictionary, and Write and DeleteKey then rewrite the whole file with the section
 * line first. The header has no '=', so reading drops it and writing puts it back; any other line
 * without '=' is lost on the next write.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Flasher_UserInterface.Helper
{
    /// <summary>
    /// The recent files ini: one key=value line each under the section of the program
    /// </summary>
    public class HexFileIni
    {
        private const string section = "[Flasher_UserInterface]";
        private readonly string ini_path;

        public HexFileIni(string iniPath)
        {
            ini_path = iniPath;
            // Creates the file's folder up front so later writes don't fail on a missing
            // directory; the file itself is first made by Write or DeleteKey.
            Directory.CreateDirectory(Path.GetDirectoryName(iniPath));
        }

        public string Read(string key)
        {
            string value;
            // A missing key and a missing file both read as an empty string, so only KeyExists can
            // tell them apart from a stored empty value.
            return ReadKeys().TryGetValue(key, out value) ? value : string.Empty;
        }

        public void Write(string key, string value)
        {
            Dictionary<string, string> keys = ReadKeys();
            keys[key] = value;
            WriteKeys(keys);
        }

        public bool KeyExists(string key)
        {
            return ReadKeys().ContainsKey(key);
        }

        public void DeleteKey(string key)
        {
            Dictionary<string, string> keys = ReadKeys();
            keys.Remove(key);
            WriteKeys(keys);
        }

        private Dictionary<string, string> ReadKeys()
        {
            if (!File.Exists(ini_path))
            {
                return new Dictionary<string, string>();
            }
            // The key is the text before the first '=' and the value is the rest, so "a=b=c" gives
            // key "a" and value "b=c"; two lines with the same key make ToDictionary throw.
            return File.ReadAllLines(ini_path).Where(line => line.Contains("=")).ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1));
        }

        private void WriteKeys(Dictionary<string, string> keys)
        {
            File.WriteAllLines(ini_path, new[] { section }.Concat(keys.Select(key => key.Key + "=" + key.Value)));
        }
    }
}
