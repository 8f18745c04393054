/*
 * Static helpers for JSON and local save files. FromJson uses Unity's JsonUtility, while Save and
 * Load use Newtonsoft. Each save lives at persistentDataPath/<name>.dat.
 */
using System.IO;
using UnityEngine;
using JetBrains.Annotations;
using Newtonsoft.Json;


public class Utility
{
    public static T FromJson<T>(string Json)
    {
        return JsonUtility.FromJson<T>(Json);
    }
    public static void Save<T>(T obj, string name) where T : new()
    {
        string json = JsonConvert.SerializeObject(obj);
        File.WriteAllText(Application.persistentDataPath + string.Format("/{0}.dat", name), json);
    }

    /// <summary>
    /// Returns default(T), which is null for classes, when the file is missing or holds bad JSON;
    /// the new() constraint does not create an instance. IO errors are not caught.
    /// </summary>
    public static T Load<T>(string name) where T : new()
    {
        string filePath= Application.persistentDataPath + string.Format("/{0}.dat", name);
        if (File.Exists(filePath))
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath));
            }
            catch (JsonException)
            {
                return default(T);
            }
        }
        return default(T);
    }

    public static void ClearingLocalData()
    {
        // Deletes every .dat file directly in persistentDataPath, including files not written by
        // Save.
        string[] filePathList = Directory.GetFiles(Application.persistentDataPath, "*.dat");
        foreach (var item in filePathList)
        {
            File.Delete(item);
            Debug.Log("删除文件" + item);
        }
    }
}
