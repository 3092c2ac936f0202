/*
 * Uploads and downloads the whole save to the server at url, running coroutines on a host
 * GameObject that is created on first use. Each request posts the id and an MD5 hex hash of the id
 * joined with secretKey. Saving also attaches the BinaryFormatter bytes of
 * PlayerSaveFile.dataPlayer. A load keeps the response in cloudData and, when asked, deserializes
 * it through SaveBinder and pushes it into PlayerSave via PlayerSaveFile.LoadData. url must be set
 * before either request, because Form and the Post calls read it.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.Events;

public class PlayerSaveCloud : MonoBehaviour
{
    /// <summary>
    /// Assigned only by GetInstance.
    /// </summary>
    public static PlayerSaveCloud instance;

    string secretKey = "SECRET_KEY_PLACEHOLDER";
    /// <summary>
    /// Set by SaveCloud and LoadCloud, and read by Form when a request is built.
    /// </summary>
    public static string uniqueID;

    // Адрес сервера сохранений, задаёт вызывающий
    public static string url;

    // cloud
    public static byte[] cloudData;

    // Проверяем на передачу данных
    public static bool saves;
    /// <summary>
    /// Creates a new GameObject carrying this component if no instance exists, and reuses it
    /// afterwards.
    /// </summary>
    public static PlayerSaveCloud GetInstance()
    {
        if (instance == null)
        {
            instance = new GameObject().AddComponent<PlayerSaveCloud>();
        }
        return instance;
    }

    // Сохранение на сервер
    public static void SaveCloud(string id)
    {
        // Sets the shared id that Form reads.
        uniqueID = id;

        // StartCoroutine runs SaveUpdateServer up to its first yield at once, so the form, with
        // this id and the serialized data, is built during this call.
        GetInstance().StartCoroutine(GetInstance().SaveUpdateServer());
    }

    // Загрузка с сервера
    public static void LoadCloud(string id, bool autoLoad, UnityAction okSave, UnityAction okError, UnityAction auto, UnityAction loadSave)
    {
        // LoadCloudSave waits one second before building its form, so uniqueID is read then, and a
        // SaveCloud or LoadCloud call within that second changes which id is sent.
        uniqueID = id;

        GetInstance().StartCoroutine(GetInstance().LoadCloudSave(okSave, okError, auto, loadSave, autoLoad));
    }


    public static void CloudSaveFile()
    {


    }

    /// <summary>
    /// Deserializes cloudData into dataPlayer and then copies its lists into PlayerSave; nothing is
    /// written to disk here.
    /// </summary>
    public static void CloudLoadFile()
    {
        ReadByte(cloudData);
        // сохраняем файл с загруженного сервера
        PlayerSaveFile.LoadData();
    }

    /// <summary>
    /// Runs the same two steps as CloudLoadFile: deserializes cloudData, then applies it to
    /// PlayerSave.
    /// </summary>
    public static void SaveFile()
    {
        ReadByte(cloudData);
        PlayerSaveFile.LoadData();
    }

    /// <summary>
    /// Waits until the end of the current frame, then quits the application.
    /// </summary>
    public IEnumerator _LOAD()
    {
        yield return new WaitForEndOfFrame();
        Application.Quit();
    }

    // читаем файл
    byte[] ReadFile()
    {
        // Does not call SaveData first; it serializes dataPlayer as last assigned.
        MemoryStream data = new MemoryStream();
        BinaryFormatter converter = new BinaryFormatter();
        converter.Serialize(data, PlayerSaveFile.dataPlayer);
        return data.ToArray();
    }

    // Копируем поток
    public static void CopyStream(Stream input, Stream output)
    {
        // Copies in 16 KB chunks until Read returns 0 at the end of the input.
        byte[] buffer = new byte[16 * 1024];
        int len;
        while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, len);
        }
    }



    // Отправляем в файл
    public static void ReadByte(byte[] data)
    {
        // Replaces dataPlayer with the deserialized object. A type outside saveTypes makes
        // SaveBinder throw, and the exception reaches the caller before dataPlayer changes.
        MemoryStream memStream = new MemoryStream(data);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new SaveBinder();

        PlayerSaveFile.dataPlayer = (PlayerSaveFile.DataPlayer)bf.Deserialize(memStream);
    }

    // С сервера читаем только типы сохранения
    static readonly System.Type[] saveTypes =
    {
        typeof(PlayerSaveFile.DataPlayer), typeof(List<string>), typeof(List<int>), typeof(List<float>),
        typeof(List<SaveSystem.PlayerSaveArray.ArraySaveFloat>), typeof(SaveSystem.PlayerSaveArray.ArraySaveFloat),
        typeof(List<SaveSystem.PlayerSaveColor.SaveFloat>), typeof(SaveSystem.PlayerSaveColor.SaveFloat),
        typeof(Dictionary<string, int>), typeof(KeyValuePair<string, int>),
        System.Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.String]")
    };

    /// <summary>
    /// Resolves each type named in the stream and throws SerializationException for any type not in
    /// saveTypes, so only the DataPlayer graph with its lists, dictionary and string comparer can
    /// be built.
    /// </summary>
    class SaveBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (System.Array.IndexOf(saveTypes, type) == -1)
                throw new SerializationException("Not a save type: " + typeName);
            return type;
        }
    }

    // Зашифровываем
    public string Md5Sum(string strToEncrypt)
    {
        // Hashes the UTF-8 bytes with MD5 and writes each byte as two lowercase hex digits, giving
        // 32 characters; e.g. byte 10 becomes "0a".
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // encrypt bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the encrypted bytes back to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
        return hashString.PadLeft(32, '0');
    }


    // Save 
    public IEnumerator SaveUpdateServer()
    {
        // saves stays true while a request is in flight, so a SaveCloud issued during an upload is
        // dropped, not queued.
        if (saves) yield break;

        saves = true;
        UnityWebRequest www = UnityWebRequest.Post(url + "/save", Form());
        yield return www.SendWebRequest();

        // The response is not examined; saves is cleared whether the upload succeeded or not.
        saves = false;
        

        yield break;
    }


    // Load from cloud
    public IEnumerator LoadCloudSave(UnityAction okSave, UnityAction okError, UnityAction okAuto, UnityAction loadSave, bool auto)
    {

        // Waits one second before sending the load request.
        yield return new WaitForSeconds(1);

        UnityWebRequest www = UnityWebRequest.Post(url + "/load", Form(false));
        yield return www.SendWebRequest();

        // A network or HTTP error calls okError, an empty body calls okSave, and otherwise the
        // data is kept and either applied at once (auto) or left in cloudData for the caller via
        // loadSave.
        if (www.result != UnityWebRequest.Result.Success)
        {
            okError?.Invoke();
        }
        else if (www.downloadHandler.data.Length == 0)
        {
            okSave?.Invoke();
        }
        else
        {
            cloudData = www.downloadHandler.data;
            if (auto)
            {
                CloudLoadFile();
                okAuto?.Invoke();
            }
            else
            {
                loadSave?.Invoke();
            }
        }
    }

    // Форма запроса: id, его хеш и, при сохранении, файл
    WWWForm Form(bool withSave = true)
    {
        // Sends the id and its hash, and the serialized save only when withSave is true; loads
        // pass false.
        WWWForm form = new WWWForm();
        form.AddField("id", uniqueID);
        form.AddField("hash", Md5Sum(uniqueID + secretKey));
        if (withSave)
            form.AddBinaryData("save", ReadFile());
        return form;
    }

}
