/*
 * Reads and writes "key=value" lines grouped under "[section]" headers in a text file, in managed
 * code only. Read gives "" when the file, section or key is missing. Write replaces the key's
 * line, or adds the key (and its section) when missing, creating the file and its folder.
 * Section and key names compare without regard to case.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Valdetra.Common.Helpers
{
    public class IniFile
    {
        private readonly string path;

        public IniFile(string path)
        {
            this.path = path;
        }

        public string Read(string key, string section)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, key, section, out _);
            return index < 0 ? string.Empty : lines[index].Substring(lines[index].IndexOf('=') + 1);
        }

        public void Write(string key, string value, string section)
        {
            List<string> lines = ReadLines();
            int index = FindKey(lines, key, section, out int sectionEnd);
            string line = key + "=" + value;
            if (index >= 0)
            {
                lines[index] = line;
            }
            else if (sectionEnd >= 0)
            {
                lines.Insert(sectionEnd, line);
            }
            else
            {
                lines.Add("[" + section + "]");
                lines.Add(line);
            }

            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            File.WriteAllLines(path, lines);
        }

        private List<string> ReadLines()
        {
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path)) : new List<string>();
        }

        /// <summary>
        /// Returns the line index of the key in the section, or -1. sectionEnd is the index just
        /// past the section's last key line, or -1 when the section is missing.
        /// </summary>
        private static int FindKey(List<string> lines, string key, string section, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        sectionEnd = i + 1;
                    }
                    continue;
                }

                if (!inSection || line.Length == 0)
                {
                    continue;
                }

                sectionEnd = i + 1;
                int equals = line.IndexOf('=');
                if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
