/*
 * Base asset for controller schemes: a flag for automatic assignment, a default controller name,
 * and a Button type that binds a set of joystick axes and keyboard keys.
 */
using System;
namespace GartaLio.ObmeLio
{
    using UnityEngine;

    public class CControllerScheme : ScriptableObject
    {
        public bool     automaticAssign;
        public string   defaultController;

        /// <summary>
        /// Defaults turn automatic assignment off and set the controller name to NONE.
        /// </summary>
        public virtual void SetDefaults()
        {
            automaticAssign = false;
            defaultController = "NONE";
        }

        [Serializable]
        public class Button
        {
            public CJoystick.Axis[] axes;
            public KeyCode[] keys;
        }
    }
}
