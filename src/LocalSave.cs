using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

namespace MyLife
{
    /// <summary>
    /// Tombstones of past lives, one JSON file each (name&amp;age&amp;time.json) in the tombs folder.
    /// </summary>
    public static class LocalSave
    {
        private static DirectoryInfo TombFolder => Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Tombs"));

        public static void SaveTombInfo(string key, TombInfo info)
        {
            File.WriteAllText(Path.Combine(TombFolder.FullName, key + ".json"), JsonMapper.ToJson(info));
        }

        /// <summary>The tomb files, newest first.</summary>
        public static IEnumerable<FileInfo> LoadAllTombFile()
        {
            return TombFolder.GetFiles("*.json").OrderByDescending(f => f.LastWriteTimeUtc);
        }

        /// <summary>The tomb in that file (a name from LoadAllTombFile), or null when it cannot be read.</summary>
        public static object LoadTombInfo(string fileName)
        {
            return ReadJson<TombInfo>(Path.Combine(TombFolder.FullName, fileName));
        }

        /// <summary>The object in that JSON file, or null (logged) when it cannot be read.</summary>
        internal static T ReadJson<T>(string path) where T : class
        {
            try
            {
                return JsonMapper.ToObject(File.ReadAllText(path), typeof(T)) as T;
            }
            catch (Exception e)
            {
                Debug.LogError(Utility.Text.Format("Cannot read {0}: {1}", path, e.Message));
                return null;
            }
        }
    }
}
