// Stand-in for the engine's Localization package, written from what the scripts call, not from the
// package's source. String tables are tab-separated files under Localization/ beside the program: the
// file name is the table, the first row names the locales (key, en, ru, ...), each other row is a key.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    public struct LocaleIdentifier
    {
        public string Code { get; internal set; }
    }

    public class Locale : ScriptableObject
    {
        public LocaleIdentifier Identifier { get; internal set; }
    }

    public class LocalizedString
    {
        public TableReference TableReference { get; set; }
        public TableEntryReference TableEntryReference { get; set; }
    }
}

namespace UnityEngine.Localization.Tables
{
    public struct TableReference
    {
        public string TableCollectionName { get; private set; }

        public static implicit operator TableReference(string name) => new TableReference { TableCollectionName = name };
    }

    public struct TableEntryReference
    {
        public string Key { get; private set; }

        public static implicit operator TableEntryReference(string key) => new TableEntryReference { Key = key };
    }
}

namespace UnityEngine.Localization.Settings
{
    public class LocalesProvider
    {
        public List<Locale> Locales { get; } = new List<Locale>();
    }

    public static class LocalizationSettings
    {
        private static LocalesProvider locales;
        private static Dictionary<string, Dictionary<string, string[]>> tables;
        private static Locale selected;

        /// <summary>
        /// The folder the tables are read from.
        /// </summary>
        public static string TablesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Localization");

        /// <summary>
        /// Yielding on it loads the tables; it is done at once.
        /// </summary>
        public static IEnumerator InitializationOperation
        {
            get
            {
                Load();
                return Array.Empty<object>().GetEnumerator();
            }
        }

        public static LocalesProvider AvailableLocales
        {
            get
            {
                Load();
                return locales;
            }
        }

        /// <summary>
        /// The first locale until one is chosen; choosing another refreshes every enabled
        /// LocalizeStringEvent.
        /// </summary>
        public static Locale SelectedLocale
        {
            get
            {
                Load();
                return selected ??= locales.Locales.FirstOrDefault();
            }
            set
            {
                if (selected == value) return;
                selected = value;
                foreach (Components.LocalizeStringEvent e in Engine.Live<Components.LocalizeStringEvent>()) e.RefreshString();
            }
        }

        internal static string Lookup(string table, string key)
        {
            Load();
            Locale locale = SelectedLocale;
            int column = locales.Locales.IndexOf(locale);
            if (tables.TryGetValue(table, out Dictionary<string, string[]> rows) && rows.TryGetValue(key, out string[] row) && column >= 0 && column < row.Length && !string.IsNullOrEmpty(row[column]))
            {
                return row[column];
            }
            return $"No translation found for '{key}' in {table}";
        }

        private static void Load()
        {
            if (tables != null) return;
            tables = new Dictionary<string, Dictionary<string, string[]>>();
            locales = new LocalesProvider();
            if (!Directory.Exists(TablesPath)) return;
            foreach (string file in Directory.GetFiles(TablesPath, "*.tsv").OrderBy(f => f))
            {
                string[] lines = File.ReadAllLines(file).Where(l => l.Trim() != "").ToArray();
                string[] codes = lines[0].Split('\t').Skip(1).ToArray();
                foreach (string code in codes)
                {
                    if (!locales.Locales.Exists(l => l.Identifier.Code == code))
                    {
                        locales.Locales.Add(new Locale { name = code, Identifier = new LocaleIdentifier { Code = code } });
                    }
                }
                var rows = new Dictionary<string, string[]>();
                foreach (string line in lines.Skip(1))
                {
                    string[] cells = line.Split('\t');
                    var row = new string[locales.Locales.Count];
                    for (int i = 1; i < cells.Length && i <= codes.Length; i++)
                    {
                        row[locales.Locales.FindIndex(l => l.Identifier.Code == codes[i - 1])] = cells[i];
                    }
                    rows[cells[0]] = row;
                }
                tables[Path.GetFileNameWithoutExtension(file)] = rows;
            }
        }

        internal static void Reset()
        {
            tables = null;
            locales = null;
            selected = null;
        }
    }
}

namespace UnityEngine.Localization.Components
{
    /// <summary>
    /// Looks its key up in the selected locale and raises OnUpdateString with the text.
    /// </summary>
    public class LocalizeStringEvent : MonoBehaviour
    {
        public LocalizedString StringReference { get; set; } = new LocalizedString();
        public UnityEvent<string> OnUpdateString { get; } = new UnityEvent<string>();

        public void RefreshString()
        {
            string table = StringReference.TableReference.TableCollectionName;
            string key = StringReference.TableEntryReference.Key;
            if (string.IsNullOrEmpty(table) || string.IsNullOrEmpty(key)) return;
            OnUpdateString.Invoke(LocalizationSettings.Lookup(table, key));
        }

        private void OnEnable() => RefreshString();
    }
}
