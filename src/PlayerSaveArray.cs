using System;
using System.Collections.Generic;

namespace SaveSystem
{
    /// <summary>
    /// Named float arrays kept by PlayerSave and written by PlayerSaveFile.
    /// </summary>
    public class PlayerSaveArray
    {
        public static List<string> _arrayNameFloat = new List<string>();
        public static List<ArraySaveFloat> _array = new List<ArraySaveFloat>();

        [Serializable]
        public class ArraySaveFloat
        {
            public List<float> _float = new List<float>();
        }
    }
}
