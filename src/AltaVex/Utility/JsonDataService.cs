using System.IO;
using UnityEngine;

namespace AltaVex.Utility
{
    /// <summary>
    /// Saves and loads objects as JSON files through Unity's JsonUtility. Save reports failure by
    /// returning false after logging; load logs and throws.
    /// </summary>
    public class JsonDataService : IDataService
    {
        public bool SaveData<T>(string path, T data)
        {
            try
            {
                // Any existing file is deleted and an empty one created, then closed so
                // WriteAllText can open the same path.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                using FileStream stream = File.Create(path);
                stream.Close();

                // Output is pretty-printed; any exception on the way is logged and turned into a
                // false result.
                File.WriteAllText(path, JsonUtility.ToJson(data, true));
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.LogError($"Unable to save data due: {ex.Message}");
                return false;
            }
        }
        public T LoadData<T>(string path)
        {
            // A missing file throws FileNotFoundException instead of returning a default value.
            if (!File.Exists(path))
            {
                Debug.Log($"Cannot load file at {path}");
                throw new FileNotFoundException($"{path} does not exist");
            }

            try
            {
                return JsonUtility.FromJson<T>(File.ReadAllText(path));
            }
            catch (System.Exception ex)
            {
                Debug.LogError($"Failed to load data due: {ex.Message}");
                // A bare throw rethrows the original exception with its stack trace after logging.
                throw;
            }
        }
    }
}
