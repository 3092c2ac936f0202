/*
 * Holds the serializable DataPlayer snapshot and moves it between PlayerSave's static lists and a
 * BinaryFormatter file at persistentDataPath/nameSave. SaveData and LoadData assign list
 * references rather than copying, so after either call dataPlayer, PlayerSave and SaveSystem's
 * array and color lists share the same list objects. Saving runs SaveData and then serializes;
 * loading deserializes and then runs LoadData. Delete replaces everything with empty lists and
 * writes that state out.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using static SaveSystem.PlayerSaveColor;
using static SaveSystem.PlayerSaveArray;

public class PlayerSaveFile
{
    public static DataPlayer dataPlayer = new DataPlayer();
    public static string saveFile = Application.persistentDataPath;
    public static string nameSave = "Game";

    /// <summary>
    /// BinaryFormatter stores these fields by name, so renaming one stops existing save files from
    /// filling it; SaveData and LoadData map each field to its PlayerSave counterpart one to one.
    /// </summary>
    [Serializable]
    public class DataPlayer
    {
        public List<string> _intName = new List<string>();
        public List<int> _int = new List<int>();

        public List<string> _floatName = new List<string>();
        public List<float> _float = new List<float>();

        public List<string> _stringName = new List<string>();
        public List<string> _string = new List<string>();


        public List<string> transformName = new List<string>();
        public List<float> _posX = new List<float>();
        public List<float> _posY = new List<float>();
        public List<float> _posZ = new List<float>();

        public List<float> _rotX = new List<float>();
        public List<float> _rotY = new List<float>();
        public List<float> _rotZ = new List<float>();


        //array string
        public List<string> _nameArray = new List<string>();
        /// <summary>
        /// Holds ArraySaveFloat entries, paired by index with _nameArray.
        /// </summary>
        public List<ArraySaveFloat> _intArray = new List<ArraySaveFloat>();
        //color
        public List<string> _nameColor = new List<string>();
        /// <summary>
        /// Holds four-float color entries, paired by index with _nameColor.
        /// </summary>
        public List<SaveFloat> _color = new List<SaveFloat>();

        public Dictionary<string, int> dic = new Dictionary<string, int>();
    }


    /// <summary>
    /// With false, only SaveData runs and nothing is written; with true, the file is created or
    /// truncated before SaveData and written after it.
    /// </summary>
    public static void Save(bool _saveFile = false)
    {
        Stream stream = null;
        BinaryFormatter bf = new BinaryFormatter();
        if (_saveFile)
            stream = File.Open(saveFile + "/" + nameSave, FileMode.Create);

        SaveData();
        if (_saveFile)
        {
            bf.Serialize(stream, dataPlayer);
            stream.Close();
        }
    }


    /// <summary>
    /// Returns without any change when no file exists, even if _loadFile is false; with false it
    /// only pushes the current dataPlayer into PlayerSave.
    /// </summary>
    public static void Load(bool _loadFile = false)
    {
        if (!File.Exists(saveFile + "/" + nameSave))
            return;

        Stream load = null;

        if (_loadFile)
        {
            load = File.Open(saveFile + "/" + nameSave, FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();

            using (load)
                dataPlayer = (DataPlayer)bf.Deserialize(load);
        }

        LoadData();

        if (_loadFile)
            load.Close();
    }

    public static void SaveFile(bool saveServer)
    {
        // FileMode.Create truncates an existing save before the new data is written.
        Stream stream = File.Open(saveFile + "/" + nameSave, FileMode.Create);
        BinaryFormatter bf = new BinaryFormatter();

        SaveData();

        bf.Serialize(stream, dataPlayer);
        stream.Close();

        // Сохраняем на сервер при надабности
        if (saveServer)
            PlayerSaveCloud.SaveCloud(PlayerSave.GetString("PlayerID"));
    }

    /// <summary>
    /// Logs and leaves every list unchanged when no save file exists.
    /// </summary>
    public static void LoadFile()
    {
        if (!File.Exists(saveFile + "/" + nameSave))
        {
            Debug.Log("save game couldn't be found!");
            return;
        }

        using Stream load = File.Open(saveFile + "/" + nameSave, FileMode.Open);
        BinaryFormatter bf = new BinaryFormatter();

        // A file that is not a DataPlayer graph makes Deserialize or the cast throw, and
        // PlayerSave is left unchanged because LoadData runs only afterwards.
        dataPlayer = (DataPlayer)bf.Deserialize(load);

        LoadData();

        load.Close();
    }

    /// <summary>
    /// Assigns references, not copies, so edits made through PlayerSave afterwards also show in
    /// dataPlayer until one side's list is replaced.
    /// </summary>
    public static void SaveData()
    {
        dataPlayer._intName = PlayerSave._intName;
        dataPlayer._int = PlayerSave._int;

        dataPlayer._floatName = PlayerSave._floatName;
        dataPlayer._float = PlayerSave._float;

        dataPlayer._stringName = PlayerSave._stringName;
        dataPlayer._string = PlayerSave._string;

        dataPlayer.transformName = PlayerSave.transformName;
        dataPlayer._posX = PlayerSave._positionX;
        dataPlayer._posY = PlayerSave._positionY;
        dataPlayer._posZ = PlayerSave._positionZ;

        dataPlayer._rotX = PlayerSave._rotationX;
        dataPlayer._rotY = PlayerSave._rotationY;
        dataPlayer._rotZ = PlayerSave._rotationZ;

        // массив
        dataPlayer._nameArray = _arrayNameFloat;
        dataPlayer._intArray = _array;

        //color
        dataPlayer._nameColor = _arrayNameColor;
        dataPlayer._color = _color;

        // Dictionary
        dataPlayer.dic = PlayerSave.listDictionary;
    }

    /// <summary>
    /// Assigns references, so PlayerSave then edits the very lists held by dataPlayer.
    /// </summary>
    public static void LoadData()
    {
        PlayerSave._intName = dataPlayer._intName;
        PlayerSave._int = dataPlayer._int;

        PlayerSave._floatName = dataPlayer._floatName;
        PlayerSave._float = dataPlayer._float;

        PlayerSave._stringName = dataPlayer._stringName;
        PlayerSave._string = dataPlayer._string;

        PlayerSave.transformName = dataPlayer.transformName;
        PlayerSave._positionX = dataPlayer._posX;
        PlayerSave._positionY = dataPlayer._posY;
        PlayerSave._positionZ = dataPlayer._posZ;

        PlayerSave._rotationX = dataPlayer._rotX;
        PlayerSave._rotationY = dataPlayer._rotY;
        PlayerSave._rotationZ = dataPlayer._rotZ;

        // массив
        _arrayNameFloat = dataPlayer._nameArray;
        _array = dataPlayer._intArray;

        // color
        _arrayNameColor = dataPlayer._nameColor;
        _color = dataPlayer._color;

        // Dictionary
        PlayerSave.listDictionary = dataPlayer.dic;
    }

    // удаляем сохранения
    public static void Delete()
    {
        // A fresh DataPlayer supplies the empty lists. PlayerSave takes them directly, and
        // SaveFile's SaveData then points dataPlayer at the same empty lists before writing.
        DataPlayer player = new DataPlayer();

        PlayerSave._intName = player._intName;
        PlayerSave._int = player._int;

        PlayerSave._floatName = player._floatName;
        PlayerSave._float = player._float;

        PlayerSave._stringName = player._stringName;
        PlayerSave._string = player._string;

        PlayerSave.transformName = player.transformName;
        PlayerSave._positionX = player._posX;
        PlayerSave._positionY = player._posY;
        PlayerSave._positionZ = player._posZ;

        PlayerSave._rotationX = player._rotX;
        PlayerSave._rotationY = player._rotY;
        PlayerSave._rotationZ = player._rotZ;

        // массив
        _arrayNameFloat = player._nameArray;
        _array = player._intArray;

        // цвет
        _arrayNameColor = player._nameColor;
        _color = player._color;

        PlayerSave.listDictionary = player.dic;

        SaveFile(false);
    }


}
