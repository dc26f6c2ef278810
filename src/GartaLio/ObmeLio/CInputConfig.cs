using System;
using UnityEngine;

namespace GartaLio.ObmeLio
{
    /// <summary>
    /// The joystick maps CInputManager chooses from by device name, and the XInput pad names.
    /// </summary>
    [CreateAssetMenu(menuName = "GartaLio/InputConfig")]
    public class CInputConfig : ScriptableObject
    {
        public CJoystickMap defaultMap;
        public CJoystickMap xboxMap;
        public CJoystickMap.AxisSprite[] defaultAxisSprites;
        public JoystickMap[] maps;
        public string[] xboxNames;
        public Sprite defaultControllerSprite;

        /// <summary>
        /// Upper-cases the names, which are compared with upper-cased device names.
        /// </summary>
        public void Capitalize()
        {
            for (int i = 0; i < maps.Length; i++)
            {
                for (int n = 0; n < maps[i].names.Length; n++)
                {
                    maps[i].names[n] = maps[i].names[n].ToUpper();
                }
            }
            for (int i = 0; i < xboxNames.Length; i++)
            {
                xboxNames[i] = xboxNames[i].ToUpper();
            }
        }

        [Serializable]
        public class JoystickMap
        {
            public string[] names;
            public CJoystickMap map;
        }
    }
}
