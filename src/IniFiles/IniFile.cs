using System;
using System.IO;
using System.Text;

namespace IniFiles
{
    /// <summary>
    /// Reads a Windows-style INI file in code page 1251. Sections and keys are matched without
    /// regard to case, values are trimmed; a missing file, section or key reads as "".
    /// </summary>
    public class IniFile
    {
        private readonly string _Path;

        public IniFile(string path)
        {
            _Path = path;
        }

        public string ReadINI(string Section, string Key)
        {
            try
            {
                if (!File.Exists(_Path)) return "";
                string current = "";
                foreach (string raw in File.ReadAllLines(_Path, Encoding.GetEncoding(1251)))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        current = line.Substring(1, line.Length - 2).Trim();
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    if (eq <= 0 || line.StartsWith(";")) continue;
                    if (String.Equals(current, Section, StringComparison.OrdinalIgnoreCase) &&
                        String.Equals(line.Substring(0, eq).Trim(), Key, StringComparison.OrdinalIgnoreCase))
                        return line.Substring(eq + 1).Trim();
                }
            }
            catch { }
            return "";
        }
    }
}
