/*
 * Gives a lazily created singleton with utility helpers: the current Unix time in seconds, and
 * writing, reading and deleting JSON text files in a folder chosen per platform. Instance uses an
 * existing UtilManager if one is found, and otherwise creates a GameObject to hold a new one.
 * OnApplicationQuit clears the cached reference.
 */
using UnityEngine;
using System.IO;
using System.Text;
using JsonFx.Json;

public class UtilManager : MonoBehaviour
{
    private static UtilManager instanceRef = null;
    public static UtilManager Instance
    {
        get
        {
            if (instanceRef == null)
            {
                instanceRef = FindObjectOfType(typeof(UtilManager)) as UtilManager;

                if (instanceRef == null)
                {
                    GameObject newObj = new GameObject();
                    newObj.name = "UtilManager";
                    instanceRef = newObj.AddComponent<UtilManager>();
                }
            }


            return instanceRef;
        }

    }

    void OnApplicationQuit()
    {
        instanceRef = null;
    }
 
	void Awake() { }

    public int GetCurrentTime()
    {
        System.DateTime unixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // Gives whole seconds since 1970-01-01 UTC; the fractional part is dropped by the cast.
        return (int)(System.DateTime.UtcNow - unixEpoch).TotalSeconds;
    }

    public void CreateJsonFile(string strFileName, object objValue)
    {
        string Path = pathForDocumentsFile(strFileName);
        // LoadJsonFile reads back only the first line, so a save made here round-trips only if the
        // serialized JSON contains no line breaks.
        string strJson = JsonWriter.Serialize(objValue);

        // FileMode.Create empties an existing file, so each save replaces the previous content
        // completely.
        FileStream fp = new FileStream(Path, FileMode.Create);
        StreamWriter sw = new StreamWriter(fp, Encoding.UTF8);

        sw.WriteLine(strJson);
        sw.Flush();
        sw.Close();
    }
    public string LoadJsonFile(string strFileName)
    {
        string Retstr = string.Empty;

        string Path = pathForDocumentsFile(strFileName);

        // A first start has no save yet: the empty string tells the caller to keep its defaults.
        if (!File.Exists(Path))
        {
            return Retstr;
        }

        FileStream fp = new FileStream(Path, FileMode.Open);
        StreamReader sr = new StreamReader(fp, Encoding.UTF8);

        if (null != sr)
        {
            Retstr = sr.ReadLine();
        }

        sr.Close();
        fp.Close();

        return Retstr;
    }
    public void DeleteJsonFile(string strFileName)
    {
        string Path = pathForDocumentsFile(strFileName);

        // File.Delete does not throw when the file is absent, so deleting a missing save is
        // harmless.
        File.Delete(Path);
    }
    public string pathForDocumentsFile(string filename)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On iOS the last five characters of dataPath are dropped, then the last path segment,
            // and the file goes into a "Documents" folder at that level.
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(Path.Combine(path, "Documents"), filename);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            string path = Application.persistentDataPath;
            // On Android the file is placed in the parent folder of persistentDataPath.
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, filename);
        }
        else
        {
            string path = Application.dataPath;
            // Every other platform uses the parent folder of dataPath.
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, filename);
        }
    }
}
