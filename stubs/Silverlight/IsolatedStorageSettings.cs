// Stand-in for Silverlight's isolated storage settings: one store per application, kept in a file under the
// local data folder.
using System.Collections.Generic;
using System.Text.Json;
using System.Windows;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        readonly string file;
        readonly Dictionary<string, string> values;

        internal IsolatedStorageSettings(string name)
        {
            file = FileOf(name + ".json");
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static IsolatedStorageSettings ApplicationSettings =>
            Application.Current.Settings ??= new IsolatedStorageSettings(Application.Current.GetType().Assembly.GetName().Name);

        public object this[string key]
        {
            get { return values[key]; }
            // Every write goes to the file at once and only strings are taken; Silverlight's
            // settings keep any serializable object and write them on Save or at exit.
            set { values[key] = (string)value; Save(); }
        }

        public void Add(string key, object value)
        {
            values.Add(key, (string)value);
            Save();
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        internal static string FileOf(string name)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SidebarGadget", name);
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }
}
