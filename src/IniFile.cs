using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// An instance of a .ini configuration file in memory.
/// </summary>
[Serializable]
public class IniFile {

    /// <summary>
    /// Section and key lookups ignore case; every inner dictionary is built with the same comparer.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> m_SectionTable = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

    public IniFile() {

    }

    /// <summary>
    /// Clears the configuration file data from memory.
    /// </summary>
    public void New() {
        m_SectionTable.Clear();
    }

    /// <summary>
    /// Loads a file from the system and fills the configuration data in memory.
    /// </summary>
    /// <param name="path">Path to the .ini file on the system.</param>
    public void Load(string path) {
        // The stream is closed in finally so the file is released even if parsing throws.
        FileStream stream = null;
        try {
            stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            Load(stream);
        } finally {
            if (stream != null) {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Loads configuration data from a given stream and fills the configuration data in memory.
    /// </summary>
    /// <param name="stream">The input stream containing the configuration data to load.</param>
    public void Load(Stream stream) {
        string line;
        string sectionName;
        string key;
        string value;

        Dictionary<string, string> section = null;

        StreamReader reader = new StreamReader(stream);

        // Loading merges into the current data; call New first to start from nothing.
        while ((line = reader.ReadLine()) != null) {

            line = line.Trim();

            if (line.Length == 0) {
                continue;
            }

            // A line that is only "[]" gives an empty section name.
            if (line[0] == '[' && line[line.Length - 1] == ']') {
                sectionName = line.Substring(1, line.Length - 2);

                if (!m_SectionTable.TryGetValue(sectionName, out section)) {
                    section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    m_SectionTable.Add(sectionName, section);
                }

            } else if (section != null) {

                // Skip comments
                if (line[0] == ';') {
                    continue;
                }

                int equalsIndex = line.IndexOf('=');

                // Lines without '=' and lines ending with '=' are skipped, so an empty value is
                // never stored.
                if (equalsIndex == -1 || equalsIndex == line.Length - 1) {
                    continue;
                }

                // Key and value are not trimmed around '=', so "a = b" stores the key "a " and the
                // value " b".
                key = line.Substring(0, equalsIndex);
                value = line.Substring(equalsIndex + 1);

                // A repeated key keeps its last value.
                section[key] = value;
            }
        }
    }

    /// <summary>
    /// Saves the configuration data to the system.
    /// </summary>
    /// <param name="path">Path to the file to be saved to.</param>
    public void Save(string path) {
        FileStream stream = null;
        try {
            // FileMode.Create truncates an existing file before writing.
            stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
            Save(stream);
        } finally {
            if (stream != null) {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Saves the configuration data to a given stream.
    /// </summary>
    /// <param name="stream">A stream that will contain the configuration data after calling this method.</param>
    public void Save(Stream stream) {
        // The writer is flushed but not closed, so the caller keeps ownership of the stream.
        var writer = new StreamWriter(stream);

        foreach (var entry in m_SectionTable) {
            writer.WriteLine(String.Format("[{0}]", entry.Key));

            foreach (var kvp in entry.Value) {
                writer.WriteLine(String.Format("{0}={1}", kvp.Key, kvp.Value));
            }

            writer.WriteLine(String.Empty);
        }

        writer.Flush();
    }

    /// <summary>
    /// Separator between a section and its subsection names, for example "abc\4".
    /// </summary>
    const string S_SEP = "\\";

    /// <summary>
    /// Copies an INI file into our INI file
    /// </summary>
    public void Copy(IniFile copy) {
        m_SectionTable.Clear();

        foreach (var entry in copy.m_SectionTable) {
            //make sure we're optimally copying data -- create a new dictionary for our hashtable
            m_SectionTable.Add(entry.Key, new Dictionary<string, string>(entry.Value, StringComparer.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// Insert a config's contents into our config - this will import both sections and subsections
    /// </summary>
    public void Insert(IniFile fromConfig, string fromKey, string toKey, bool addSubKeys) {
        Dictionary<string, string> section = null;
        // Matching on fromKey plus the separator keeps "abcd" from counting as a subsection of
        // "abc".
        string subsectionName = fromKey + S_SEP;

        foreach (var entry in fromConfig.m_SectionTable) {

            if (String.Compare(entry.Key, fromKey, true) == 0 || (addSubKeys && entry.Key.StartsWith(subsectionName, StringComparison.OrdinalIgnoreCase))) {

                // Swaps the fromKey prefix for toKey: from "abc", to "x" turns "abc\4" into "x\4".
                string selKey = toKey + entry.Key.Remove(0, fromKey.Length);

                if (!m_SectionTable.TryGetValue(selKey, out section)) {
                    section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    m_SectionTable.Add(selKey, section);
                }

                foreach (var kvp in entry.Value) {
                    // Keys copied from the source overwrite keys with the same name here.
                    section[kvp.Key] = kvp.Value;
                }
            }
        }
    }

    /// <summary>
    /// Get all the subsections of a given section.
    /// 
    /// So, if there were sections named:
    /// 
    /// "abc"
    /// "abc\3"
    /// "abc\4"
    /// "abc\4\5"
    /// 
    /// And you requested the subsections of "abc", you'd get:
    ///  
    /// "abc\3"
    /// "abc\4"
    /// </summary>
    public string[] GetSubSections(string section) {
        string subsectionName = section + S_SEP;
        List<String> subsections = new List<string>();

        foreach (var entry in m_SectionTable) {
            // Only direct children are returned: the last separator must be the one that ends the
            // prefix.
            if (entry.Key.StartsWith(subsectionName, StringComparison.OrdinalIgnoreCase) && entry.Key.LastIndexOf('\\') == subsectionName.Length - 1) {
                subsections.Add(entry.Key);
            }
        }

        return subsections.ToArray();
    }

    /// <summary>
    /// Get the list of keys for a given section.  Will return an empty array if keys don't exist or the section doesn't exist.
    /// </summary>
    public string[] GetKeys(string section) {
        Dictionary<string, string> table = null;

        if (!m_SectionTable.TryGetValue(section, out table)) {
            // An unknown section returns an empty array, not null.
            return new string[] { };
        }

        return table.Keys.ToArray();
    }

    public bool Exists(string section, string key) {
        Dictionary<string, string> table = null;
        if (!m_SectionTable.TryGetValue(section, out table)) {
            return false;
        } else {
            return table.ContainsKey(key);
        }
    }

    /// <summary>
    /// Returns null when either the section or the key is missing.
    /// </summary>
    public string Get(string section, string key) {
        Dictionary<string, string> table = null;
        if (!m_SectionTable.TryGetValue(section, out table)) {
            return null;
        }

        string value;
        table.TryGetValue(key, out value);

        return value;
    }

    public bool GetBool(string section, string key) {
        string value = Get(section, key);
        // The typed getters throw on a missing key, because Parse rejects null, and on text that
        // does not parse.
        return Boolean.Parse(value);
    }

    public Int32 GetInt(string section, string key) {
        string value = Get(section, key);
        return Int32.Parse(value);
    }

    public UInt32 GetUInt(string section, string key) {
        string value = Get(section, key);
        return UInt32.Parse(value);
    }

    public Int64 GetInt64(string section, string key) {
        string value = Get(section, key);
        return Int64.Parse(value);
    }

    public UInt64 GetUInt64(string section, string key) {
        string value = Get(section, key);
        return UInt64.Parse(value);
    }

    public float GetFloat(string section, string key) {
        string value = Get(section, key);
        // float and double parsing use the current culture's number format.
        return float.Parse(value);
    }

    public double GetDouble(string section, string key) {
        string value = Get(section, key);
        return Double.Parse(value);
    }

    /// <summary>
    /// Sets the given key/value pair to the given section; will add it if the section is not found.
    /// </summary>
    public void Set(string section, string key, string value) {
        Dictionary<string, string> table = null;

        if (!m_SectionTable.TryGetValue(section, out table)) {
            table = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            m_SectionTable.Add(section, table);
        }

        table[key] = value;
    }

    /// <summary>
    /// Removes a section and all of its subsections from the configuration data
    /// </summary>
    public void Remove(string section) {

        // Keys are collected first because a dictionary cannot be changed while it is being
        // enumerated.
        List<string> keysToRemove = new List<string>();
        string subsectionName = section + S_SEP;

        foreach (var entry in m_SectionTable) {
            if (String.Compare(entry.Key, section, true) == 0 || entry.Key.StartsWith(subsectionName, StringComparison.OrdinalIgnoreCase)) {
                keysToRemove.Add(entry.Key);
            }
        }

        foreach (string key in keysToRemove) {
            m_SectionTable.Remove(key);
        }
    }

    /// <summary>
    /// Removes a key from the configuration data. 
    /// </summary>
    public void Remove(string section, string key) {
        Dictionary<string, string> table = null;

        // A missing section is created empty as a side effect, so it will then appear in Save
        // output.
        if (!m_SectionTable.TryGetValue(section, out table)) {
            table = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            m_SectionTable.Add(section, table);
        }

        table.Remove(key);
    }

    /// <summary>
    /// Checks to see if a section (and key) exists
    /// </summary>
    /// <param name="section">Name of the section</param>
    /// <param name="key">Value of a key</param>
    public bool Contains(string section, string key) {
        Dictionary<string, string> table = null;

        if (m_SectionTable.TryGetValue(section, out table)) {
            return table.ContainsKey(key);
        }

        return false;
    }
}
