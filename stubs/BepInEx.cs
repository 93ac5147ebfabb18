// Stand-in for the plugin loader: plugin attributes, the plugin base with its config file under
// BepInEx/config/, and a chainloader that starts each plugin class of an assembly in the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        [Flags]
        public enum DependencyFlags
        {
            HardDependency = 1,
            SoftDependency = 2
        }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
            this.DependencyGUID = DependencyGUID;
            this.Flags = Flags;
        }

        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }
    }

    public static class Paths
    {
        public static string ConfigPath => Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
        }

        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static List<BaseUnityPlugin> LoadPlugins(Assembly assembly)
        {
            GameObject manager = new GameObject("BepInEx_Manager");
            return assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(BaseUnityPlugin)) && t.GetCustomAttribute<BepInPlugin>() != null)
                .Select(t => (BaseUnityPlugin)manager.AddComponent(t))
                .ToList();
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigDefinition
    {
        public ConfigDefinition(string section, string key)
        {
            Section = section;
            Key = key;
        }

        public string Section { get; }
        public string Key { get; }
    }

    public class ConfigDescription
    {
        public ConfigDescription(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public class ConfigEntry<T>
    {
        public ConfigDefinition Definition;
        public ConfigDescription Description;
        public T Value { get; set; }
    }

    // A plain .cfg file: "[Section]", "## description" and "Key = value" lines.
    public class ConfigFile
    {
        readonly string path;
        readonly List<string> lines;

        public ConfigFile(string configPath)
        {
            path = configPath;
            lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
        }

        static string Text(object value) => value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);

        public ConfigEntry<T> Bind<T>(ConfigDefinition configDefinition, T defaultValue, ConfigDescription configDescription = null)
        {
            ConfigEntry<T> entry = new ConfigEntry<T> { Definition = configDefinition, Description = configDescription, Value = defaultValue };
            string section = null;
            foreach (string line in lines.Select(l => l.Trim()))
            {
                if (line.StartsWith("["))
                    section = line.Trim('[', ']');
                else if (section == configDefinition.Section && line.Split('=')[0].Trim() == configDefinition.Key)
                {
                    entry.Value = (T)Convert.ChangeType(line.Substring(line.IndexOf('=') + 1).Trim(), typeof(T), CultureInfo.InvariantCulture);
                    return entry;
                }
            }
            lines.AddRange(new[] { "[" + configDefinition.Section + "]", "", "## " + configDescription?.Description, configDefinition.Key + " = " + Text(defaultValue), "" });
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
            return entry;
        }
    }
}
