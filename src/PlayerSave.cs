/*
 * Keeps saved values in static parallel lists keyed by name, where the name at index i pairs with
 * the value at index i of its value list. Setters append a new name and value, or overwrite the
 * existing slot. Getters return a default (0, empty string, zero vector or all-zero Color) when
 * the name is absent. Ints are stored as strings with random filler characters between the digits,
 * while float arrays and colors live in lists held by SaveSystem.PlayerSaveArray and
 * SaveSystem.PlayerSaveColor. Save and Load hand everything to PlayerSaveFile, which swaps these
 * list references with its DataPlayer, so a load can replace any of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerSave
{

    /// <summary>
    /// SetInt and GetInt never touch this pair; ints go through the string lists instead, which is
    /// why DeleteInt removes from those.
    /// </summary>
    public static List<string> _intName = new List<string>();
    public static List<int> _int = new List<int>();

    /// <summary>
    /// Float names and values; SetFloat and DeleteFloat change both lists together so they stay the
    /// same length.
    /// </summary>
    public static List<string> _floatName = new List<string>();
    public static List<float> _float = new List<float>();

    /// <summary>
    /// String names and values; these also hold the encoded ints written by SetInt.
    /// </summary>
    public static List<string> _stringName = new List<string>();
    public static List<string> _string = new List<string>();


    /// <summary>
    /// One entry per saved transform: the name at index i pairs with index i of all six position
    /// and rotation lists, which SetTransform and DeleteTransform always update together.
    /// </summary>
    public static List<string> transformName = new List<string>();
    public static List<float> _positionX = new List<float>();
    public static List<float> _positionY = new List<float>();
    public static List<float> _positionZ = new List<float>();

    /// <summary>
    /// Rotations are kept as Euler angles in degrees, as read from eulerAngles.
    /// </summary>
    public static List<float> _rotationX = new List<float>();
    public static List<float> _rotationY = new List<float>();
    public static List<float> _rotationZ = new List<float>();


    /// <summary>
    /// save
    /// </summary>

    public static void Save()
    {
        // Passing false writes only the local file and skips the cloud upload in
        // PlayerSaveFile.SaveFile.
        PlayerSaveFile.SaveFile(false);
    }

    public static void Load()
    {
        // Replaces the static lists with the ones read from disk; if no save file exists, LoadFile
        // logs and the current values stay.
        PlayerSaveFile.LoadFile();
    }


    /// <summary>
    /// Save int
    /// </summary>

    // шифруем значение
    private static string keyChange = "xkgjasygjahsd";
    /// <summary>
    /// Writes each character of value's decimal text followed by one random character from
    /// keyChange, then stores the result with SetString; e.g. 42 becomes four characters: '4', a
    /// filler, '2', a filler.
    /// </summary>
    public static void SetInt(string nameSave, int value, bool loadFile = false)
    {
        string t = "";
        for (int i = 0; i < value.ToString().Length; i++)
        {
            // Random.Range with int bounds excludes the upper bound, so the index stays within
            // keyChange.
            t += value.ToString()[i].ToString() + keyChange[Random.Range(0, keyChange.Length)].ToString();
        }
        // Because the string lists are shared, an int and a string saved under the same name
        // overwrite each other.
        SetString(nameSave, t, loadFile);
    }

    // расшифровываем
    public static int GetInt(string nameSave, bool loadFile = false)
    {
        // Decodes by removing every character that occurs in keyChange from the stored string and
        // parsing what remains; a missing name yields an empty string and so 0.
        int get = 0;

        HashSet<char> oldChars = new HashSet<char>(keyChange);
        string getArray = new string((GetString(nameSave).Where(c => !oldChars.Contains(c)).ToArray()));
        // int.Parse throws if what remains is not an integer, such as text written by SetString
        // under the same name.
        if (getArray != null && getArray != "") get = int.Parse(getArray);

        return get;
    }

    /// <summary>
    /// Save float
    /// </summary>

    public static void SetFloat(string nameSave, float value, bool loadFile = false)
    {
        // IndexOf is a linear search over the names; the first set appends, and later sets
        // overwrite the value in place.
        if (_floatName.IndexOf(nameSave) == -1)
        {
            _floatName.Add(nameSave);
            _float.Add(value);
        }
        else
        {
            int nameIndex = _floatName.IndexOf(nameSave);
            _float[nameIndex] = value;
        }
    }

    public static float GetFloat(string nameSave, bool loadFile = false)
    {
        float get = 0;

        // An unknown name returns 0.
        int nameIndex = _floatName.IndexOf(nameSave);
        if (nameIndex != -1)
        {
            get = _float[nameIndex];
        }
        return get;
    }

    /// <summary>
    /// string Save
    /// </summary>

    public static void SetString(string nameSave, string value, bool loadFile = false)
    {
        // The first set appends a name and value, and later sets overwrite the value at the name's
        // index.
        if (_stringName.IndexOf(nameSave) == -1)
        {
            _stringName.Add(nameSave);
            _string.Add(value);
        }
        else
        {
            int nameIndex = _stringName.IndexOf(nameSave);
            _string[nameIndex] = value;
        }
    }

    public static string GetString(string nameSave, bool loadFile = false)
    {
        string get = "";

        // An unknown name returns an empty string.
        int nameIndex = _stringName.IndexOf(nameSave);
        if (nameIndex != -1)
        {
            get = _string[nameIndex];
        }
        return get;
    }

    /// <summary>
    /// Removes from the string lists because SetInt stores its encoded value there.
    /// </summary>
    public static void DeleteInt(string nameSave)
    {
        if (_stringName.IndexOf(nameSave) != -1)
        {
            int nameIndex = _stringName.IndexOf(nameSave);
            _stringName.RemoveAt(nameIndex);
            _string.RemoveAt(nameIndex);
        }
    }
    /// <summary>
    /// Removes the name and the value at the same index so the two lists stay aligned.
    /// </summary>
    public static void DeleteFloat(string nameSave)
    {
        if (_floatName.IndexOf(nameSave) != -1)
        {
            int nameIndex = _floatName.IndexOf(nameSave);
            _floatName.RemoveAt(nameIndex);
            _float.RemoveAt(nameIndex);
        }
    }
    /// <summary>
    /// Also deletes an int saved under the same name, since both use these lists.
    /// </summary>
    public static void DeleteString(string nameSave)
    {
        if (_stringName.IndexOf(nameSave) != -1)
        {
            int nameIndex = _stringName.IndexOf(nameSave);
            _stringName.RemoveAt(nameIndex);
            _string.RemoveAt(nameIndex);
        }
    }
    /// <summary>
    /// All seven lists lose the same index so later entries stay paired.
    /// </summary>
    public static void DeleteTransform(string nameSave)
    {
        if (transformName.IndexOf(nameSave) != -1)
        {
            int nameIndex = transformName.IndexOf(nameSave);
            transformName.RemoveAt(nameIndex);

            _positionX.RemoveAt(nameIndex);
            _positionY.RemoveAt(nameIndex);
            _positionZ.RemoveAt(nameIndex);

            _rotationX.RemoveAt(nameIndex);
            _rotationY.RemoveAt(nameIndex);
            _rotationZ.RemoveAt(nameIndex);
        }
    }
    /// <summary>
    /// Removes the name and its four-float entry from the color lists held by
    /// SaveSystem.PlayerSaveColor.
    /// </summary>
    public static void DeleteColor(string nameSave)
    {
        if (SaveSystem.PlayerSaveColor._arrayNameColor.IndexOf(nameSave) != -1)
        {
            int nameIndex = SaveSystem.PlayerSaveColor._arrayNameColor.IndexOf(nameSave);

            SaveSystem.PlayerSaveColor._arrayNameColor.RemoveAt(nameIndex);
            SaveSystem.PlayerSaveColor._color.RemoveAt(nameIndex);
        }
    }

    // установка позиции
    public static void SetTransform(string nameSave, Transform go)
    {
        // A null transform is logged and ignored, leaving any earlier entry unchanged.
        if (go == null)
        {
            Debug.Log("game object not found in save name - " + nameSave);
            return;
        }
        //add list
        if (transformName.IndexOf(nameSave) == -1)
        {
            // Stores world position and world Euler angles, not local values.
            transformName.Add(nameSave);
            _positionX.Add(go.position.x);
            _positionY.Add(go.position.y);
            _positionZ.Add(go.position.z);

            _rotationX.Add(go.eulerAngles.x);
            _rotationY.Add(go.eulerAngles.y);
            _rotationZ.Add(go.eulerAngles.z);
        }
        else
        {
            int nameIndex = transformName.IndexOf(nameSave);
            _positionX[nameIndex] = go.position.x;
            _positionY[nameIndex] = go.position.y;
            _positionZ[nameIndex] = go.position.z;

            _rotationX[nameIndex] = go.eulerAngles.x;
            _rotationY[nameIndex] = go.eulerAngles.y;
            _rotationZ[nameIndex] = go.eulerAngles.z;
        }
    }

    public static Transform GetTransform(string nameSave)
    {
        // Every call creates a new empty GameObject in the scene and returns its transform; an
        // unknown name leaves it at the origin with no rotation.
        Transform get = new GameObject().transform;

        float posX = 0;
        float posY = 0;
        float posZ = 0;

        float rotX = 0;
        float rotY = 0;
        float rotZ = 0;

        int nameIndex = transformName.IndexOf(nameSave);
        if (nameIndex != -1)
        {
            posX = _positionX[nameIndex];
            posY = _positionY[nameIndex];
            posZ = _positionZ[nameIndex];

            rotX = _rotationX[nameIndex];
            rotY = _rotationY[nameIndex];
            rotZ = _rotationZ[nameIndex];
        }
        get.position = new Vector3(posX, posY, posZ);
        // The rotation is rebuilt from the stored Euler angles, giving the same orientation that
        // was saved.
        get.rotation = Quaternion.Euler(rotX, rotY, rotZ);

        return get;
    }

    // устанавливаем позицию
    public static void SetPosition(string _name, Vector3 pos)
    {
        // Each axis is saved as its own float named by appending x, y or z, so "Car" uses "Carx",
        // "Cary" and "Carz" in the same float lists as SetFloat.
        SetFloat(_name + "x", pos.x);
        SetFloat(_name + "y", pos.y);
        SetFloat(_name + "z", pos.z);
    }

    // берем позицию
    public static Vector3 GetPosition(string _name)
    {
        // Any axis that was never saved reads as 0.
        return new Vector3(GetFloat(_name + "x"), GetFloat(_name + "y"), GetFloat(_name + "z"));
    }


    // удаление всех сохранений
    public static void AllDelete()
    {
        // Resets every list to empty and writes that empty state to the save file.
        PlayerSaveFile.Delete();
    }

    /// <summary>
    /// Массив, сохранение и загрузка
    /// </summary>

    public static Dictionary<string, int> listDictionary = new Dictionary<string, int>();
    /// <summary>
    /// The first save appends the name and a new ArraySaveFloat, so their indexes match. Later
    /// saves clear and refill the existing entry. Values are copied one by one, so later edits to
    /// the caller's list are not seen.
    /// </summary>
    public static void SetArrayFloat(string nameSave, List<float> array)
    {
        // добавление массива если первый раз добавлен
        if (SaveSystem.PlayerSaveArray._arrayNameFloat.IndexOf(nameSave) == -1)
        {
            SaveSystem.PlayerSaveArray._arrayNameFloat.Add(nameSave);
            SaveSystem.PlayerSaveArray.ArraySaveFloat add = new SaveSystem.PlayerSaveArray.ArraySaveFloat();
            SaveSystem.PlayerSaveArray._array.Add(add);
            // IndexOf finds the object just appended, which has the same index as the name as long
            // as both lists had equal length.
            int nameIndex = SaveSystem.PlayerSaveArray._array.IndexOf(add);
            foreach (float a in array)
            {
                SaveSystem.PlayerSaveArray._array[nameIndex]._float.Add(a);
            }
        }
        else
        {
            int nameIndex = SaveSystem.PlayerSaveArray._arrayNameFloat.IndexOf(nameSave);
            SaveSystem.PlayerSaveArray._array[nameIndex]._float.Clear();
            foreach (float a in array)
            {
                SaveSystem.PlayerSaveArray._array[nameIndex]._float.Add(a);
            }
        }
    }
    /// <summary>
    /// Returns a new list filled from the stored one, so changes to it don't alter the save; an
    /// unknown name gives an empty list.
    /// </summary>
    public static List<float> GetArrayFloat(string nameSave)
    {
        List<float> a = new List<float>();
        // берем массив
        int nameIndex = SaveSystem.PlayerSaveArray._arrayNameFloat.IndexOf(nameSave);
        if (nameIndex != -1)
        {
            foreach (float f in SaveSystem.PlayerSaveArray._array[nameIndex]._float)
            {
                a.Add(f);
            }
        }
        return a;
    }

    /// <summary>
    /// Only the values are emptied; the name and its entry remain, so GetArrayFloat then returns an
    /// empty list and a later SetArrayFloat reuses the slot.
    /// </summary>
    public static void RemoveArrayFloat(string nameSave)
    {
        // очищаем массив
        if (SaveSystem.PlayerSaveArray._arrayNameFloat.IndexOf(nameSave) != -1)
        {
            int nameIndex = SaveSystem.PlayerSaveArray._arrayNameFloat.IndexOf(nameSave);
            SaveSystem.PlayerSaveArray._array[nameIndex]._float.Clear();
        }
    }


    /// <summary>
    /// COLOR
    /// </summary>

    // Сохранение цвета 
    public static void SetColor(string nameSave, Color color)
    {
        // добавление массива если первый раз добавлен
        if (SaveSystem.PlayerSaveColor._arrayNameColor.IndexOf(nameSave) == -1)
        {
            // Each color is four floats in r, g, b, a order, and GetColor reads them back by
            // indexes 0 to 3.
            SaveSystem.PlayerSaveColor._arrayNameColor.Add(nameSave);
            SaveSystem.PlayerSaveColor.SaveFloat add = new SaveSystem.PlayerSaveColor.SaveFloat();
            SaveSystem.PlayerSaveColor._color.Add(add);
            int nameIndex = SaveSystem.PlayerSaveColor._color.IndexOf(add);
            SaveSystem.PlayerSaveColor._color[nameIndex]._float.Add(color.r);
            SaveSystem.PlayerSaveColor._color[nameIndex]._float.Add(color.g);
            SaveSystem.PlayerSaveColor._color[nameIndex]._float.Add(color.b);
            SaveSystem.PlayerSaveColor._color[nameIndex]._float.Add(color.a);
        }
        else
        {
            int nameIndex = SaveSystem.PlayerSaveColor._arrayNameColor.IndexOf(nameSave);
            // Clearing before adding keeps exactly four values in the entry.
            SaveSystem.PlayerSaveColor._color[nameIndex]._float.Clear();
            SaveSystem.PlayerSaveColor._color[nameIndex]._float.Add(color.r);
            SaveSystem.PlayerSaveColor._color[nameIndex]._float.Add(color.g);
            SaveSystem.PlayerSaveColor._color[nameIndex]._float.Add(color.b);
            SaveSystem.PlayerSaveColor._color[nameIndex]._float.Add(color.a);
        }
    }

    // Загрузка цвета
    public static Color GetColor(string nameSave)
    {
        // new Color() is all zero, including alpha, so an unknown name gives transparent black.
        Color color = new Color();
        int nameIndex = SaveSystem.PlayerSaveColor._arrayNameColor.IndexOf(nameSave);
        if (nameIndex != -1)
        {
            color.r = SaveSystem.PlayerSaveColor._color[nameIndex]._float[0];
            color.g = SaveSystem.PlayerSaveColor._color[nameIndex]._float[1];
            color.b = SaveSystem.PlayerSaveColor._color[nameIndex]._float[2];
            color.a = SaveSystem.PlayerSaveColor._color[nameIndex]._float[3];
        }
        return color;
    }



    // Установка Dictionary
    public static void SetDictionary(string name, int value)
    {
        // Adds the key the first time and overwrites its value afterwards.
        if (!listDictionary.ContainsKey(name))
        {
            listDictionary.Add(name, value);
        }
        else
        {
            listDictionary[name] = value;
        }
        
    }

    // Добавление Dictionary
    public static void AddDictionary(string name, int value)
    {
        // A missing key counts as 0, so adding 5 to an unknown key stores 5.
        SetDictionary(name, GetDictionary(name) + value);
    }
    // Вычитание Dictionary
    public static void MinusDictionary(string name, int value)
    {
        // Subtracting from a missing key stores a negative value; e.g. subtracting 3 stores -3.
        SetDictionary(name, GetDictionary(name) - value);
    }

    // Достаем Dictionary
    public static int GetDictionary(string name)
    {
        // A missing key returns 0 without being added.
        if (listDictionary.ContainsKey(name))
        {
            return listDictionary[name];
        }
        else
        {
            return 0;
        }
        
    }

}
