using System;
using System.Collections.Generic;

namespace SaveSystem
{
    /// <summary>
    /// Named colours kept by PlayerSave as r, g, b, a, and written by PlayerSaveFile.
    /// </summary>
    public class PlayerSaveColor
    {
        public static List<string> _arrayNameColor = new List<string>();
        public static List<SaveFloat> _color = new List<SaveFloat>();

        [Serializable]
        public class SaveFloat
        {
            public List<float> _float = new List<float>();
        }
    }
}
