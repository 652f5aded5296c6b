using System;
using System.Xml;

namespace RybFerma
{
    /// <summary>
    /// Reads the appSettings entries (&lt;add key="..." value="..."/&gt;) of an XML .config file.
    /// </summary>
    public static class ConfigSettings
    {
        /// <summary>
        /// Returns the value of the key, or "" when the key is not there.
        /// </summary>
        public static string ReadSetting(string FileConfig, string Name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(FileConfig);
            foreach (XmlElement add in doc.SelectNodes("/configuration/appSettings/add"))
            {
                if (add.GetAttribute("key") == Name) return add.GetAttribute("value");
            }
            return "";
        }
    }
}
