/*
 * Keeps one persistent object holding named key bindings, moves each axis value toward -1, 0 or +1
 * every physics step, and answers button and axis queries by name. Awake keeps only the first
 * instance, creates the shared data singletons if they are absent, then restores saved bindings
 * and passes the axes to a controls menu if one is in the scene. RestoreEasyInputUtilityAxes
 * copies keys from AxesCopy back into Axes by name, refreshes the menu's key labels and writes the
 * config to file.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EIU
{
    public class EasyInputUtility : MonoBehaviour
    {
        /// <summary>
        /// Set by the first copy to run Awake; later copies destroy themselves and leave it
        /// unchanged.
        /// </summary>
        public static EasyInputUtility instance;
        private EIU_ControlsMenu menu;

        [Header("Define All Axes and Buttons Here")]
        [Space(5)]
        public List<EIU_AxisBase> Axes = new List<EIU_AxisBase> ();
        /// <summary>
        /// Read only by RestoreEasyInputUtilityAxes, as the source of bindings matched to Axes by
        /// axisName.
        /// </summary>
        public List<EIU_AxisBase> AxesCopy = new List<EIU_AxisBase> ();

        void Awake ()
        {
            // A duplicate returns before any init step, so the singletons and bindings are not
            // restored a second time.
            if (instance != null)
            {
                Destroy (this.gameObject);
                return;
            }
            else
            {
                instance = this;
                DontDestroyOnLoad (this.gameObject);
            }
            // These creators must run before EasyInputUtilityInit, which uses
            // SaveEasyInputUtility.instance and ConfigData.instance.
            InitData ();
            InitHandleData ();
            InitCollectionData ();
            InitConfigData ();
            InitLocalConfigData ();
            InitSaveEasyInputUtility ();
            EasyInputUtilityInit ();
        }
        /// <summary>
        /// Inside FixedUpdate, Time.deltaTime is the fixed timestep. With a step of 0.02 and
        /// sensitivity 3, the axis moves 0.06 per tick, so going from 0 to 1 takes about 17 ticks.
        /// </summary>
        void FixedUpdate ()
        {
            for (int i = 0; i < Axes.Count; i++)
            {
                EIU_AxisBase axis = Axes[i];

                axis.negative = Input.GetKey (axis.negativeKey);
                axis.positive = Input.GetKey (axis.positiveKey);

                // The negative key is checked first, so holding both keys targets -1.
                axis.targetAxis = axis.negative ? -1 : axis.positive ? 1 : 0;
                axis.axis = Mathf.MoveTowards (axis.axis, axis.targetAxis, Time.deltaTime * axis.sensitivity);
            }
        }

        /// <summary>
        /// The loop never breaks, so with duplicate names the last match wins, and an unknown name
        /// returns 0.
        /// </summary>
        public float GetAxis (string name)
        {
            float temp = 0;
            for (int i = 0; i < Axes.Count; i++)
            {
                if (string.Equals (Axes[i].axisName, name))
                {
                    temp = Axes[i].axis;
                }

            }
            return temp;
        }

        /// <summary>
        /// The result is the live state of the positive key. The flag that FixedUpdate stored is
        /// overwritten, and the negative key is never read.
        /// </summary>
        public bool GetButton (string name)
        {
            bool result = false;
            for (int i = 0; i < Axes.Count; i++)
            {
                if (string.Equals (Axes[i].axisName, name))
                {
                    result = Axes[i].positive;
                    result = Input.GetKey(Axes[i].positiveKey);
                }

            }
            return result;
        }

        /// <summary>
        /// True only in the frame the positive key goes down. The last matching name wins, and an
        /// unknown name gives false.
        /// </summary>
        public bool GetButtonDown (string name)
        {
            bool result = false;
            for (int i = 0; i < Axes.Count; i++)
            {
                if (string.Equals (Axes[i].axisName, name))
                {
                    result = Input.GetKeyDown (Axes[i].positiveKey);
                }

            }
            return result;
        }

        public bool GetButtonUp (string name)
        {
            bool result = false;
            for (int i = 0; i < Axes.Count; i++)
            {
                if (string.Equals (Axes[i].axisName, name))
                {
                    result = Input.GetKeyUp (Axes[i].positiveKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Bindings are read from PlayerPrefs under axisName+"pKey" and axisName+"nKey". A missing
        /// entry reads as 0, which casts to KeyCode.None.
        /// </summary>
        void LoadAllAxes ()
        {
            for (int i = 0; i < Axes.Count; i++)
            {
                EIU_AxisBase axis = Axes[i];

                int p = PlayerPrefs.GetInt (axis.axisName + "pKey");
                int n = PlayerPrefs.GetInt (axis.axisName + "nKey");

                axis.positiveKey = (KeyCode)p;
                axis.negativeKey = (KeyCode)n;

            }
        }

        /// <summary>
        /// Each Init method creates its singleton only when none exists, so repeat calls keep the
        /// existing instance.
        /// </summary>
        public void InitData ()
        {
            if (Data.instance == null)
            {
                Data.instance = new Data ();
            }
        }
        public void InitCollectionData ()
        {
            if (CollectionData.instance == null)
            {
                CollectionData.instance = new CollectionData ();
            }
        }
        public void InitConfigData ()
        {
            if (ConfigData.instance == null)
            {
                ConfigData.instance = new ConfigData ();
            }
        }
        public void InitLocalConfigData ()
        {
            if (LocalConfigData.instance == null)
            {
                LocalConfigData.instance = new LocalConfigData ();
            }
        }
        public void InitHandleData ()
        {
            if (HandleData.instance == null)
            {
                HandleData.instance = new HandleData ();
            }
        }
        public void InitSaveEasyInputUtility ()
        {
            if (SaveEasyInputUtility.instance == null)
            {
                SaveEasyInputUtility.instance = new SaveEasyInputUtility ();
            }
        }
        /// <summary>
        /// Each AxesCopy entry overwrites both keys of every Axes entry with the same name. Axes
        /// with no counterpart keep their current keys.
        /// </summary>
        public void RestoreEasyInputUtilityAxes ()
        {
            for (int i = 0; i < AxesCopy.Count; i++)
            {
                for (int j = 0; j < Axes.Count; j++)
                {
                    if (AxesCopy[i].axisName == Axes[j].axisName)
                    {
                        Axes[j].positiveKey = AxesCopy[i].positiveKey;
                        Axes[j].negativeKey = AxesCopy[i].negativeKey;
                    }
                }
            }
            menu = FindObjectOfType<EIU_ControlsMenu> ();
            if (menu)
            {
                menu.Axes = Axes;
                for (int j = 0; j < Axes.Count; j++)
                {
                    for (int i = 0; i < menu.eIU_AxisButtons.Length; i++)
                    {
                        // Buttons are matched by comparing their label with the localized
                        // description. The match therefore depends on the current language text,
                        // and one button can take the positive or the negative key name.
                        if (menu.eIU_AxisButtons[i].axisName_text.text == I18NUI.Get (Axes[j].pKeyDescription))
                        {
                            menu.eIU_AxisButtons[i].keyName_text.text = Axes[j].positiveKey.ToString () ;
                        }
                        if (menu.eIU_AxisButtons[i].axisName_text.text == I18NUI.Get (Axes[j].nKeyDescription))
                        {
                            menu.eIU_AxisButtons[i].keyName_text.text = Axes[j].negativeKey.ToString ();
                        }
                    }
                }
            }

  
     
            // The stored string is emptied before the config is written, so the saved file carries
            // it empty.
            ConfigData.instance.AxesDicStr = string.Empty;

            HandleData.instance.SaveConfigDataAsFile ();

            
        }
        /// <summary>
        /// Only for keyboard and mouse, the text between the first pair of double quotes is
        /// replaced by the positive key name of the axis with that name. For example, Press "Jump"
        /// now splits into three parts, and if Jump is bound to Space it becomes Press "Space" now.
        /// Text without quotes, or with an unknown name, is returned unchanged.
        /// </summary>
        public string PromptKey(string str)
        {
            if (HardInputManager.instance.currentInputDevice == HardInputManager.InputDevice.KBMouse)
            {
                string[] strs = str.Split('"');
                if (strs.Length < 2)
                {
                    return str;
                }

                foreach (EIU_AxisBase axisBase in this.Axes)
                {
                    if (axisBase.axisName == strs[1])
                    {
                        strs[1] = axisBase.positiveKey.ToString();
                        string string_ = string.Join("\"", strs);
                        return string_;
                    }
                }

                return str;
            }
         
            return str;
        }

        /// <summary>
        /// Finds a menu in the scene, restores the saved axes, calls ChangeSquatC, and then gives
        /// the menu the axes and initialises it.
        /// </summary>
        public void EasyInputUtilityInit ()
        {
            menu = FindObjectOfType<EIU_ControlsMenu> ();
            SaveEasyInputUtility.instance.RestoreAxes ();
            ConfigData.instance.ChangeSquatC();
            if (menu)
            {
                menu.Axes = Axes;
                Debug.Log(gameObject.scene);
                menu.Init ();
            }
        }

        /// <summary>
        /// Uses the given menu instead of searching for one, and does not call ChangeSquatC.
        /// </summary>
        public void EasyInputUtilityInit(EIU_ControlsMenu eIU_ControlsMenu)
        {
            menu = eIU_ControlsMenu;

            SaveEasyInputUtility.instance.RestoreAxes();

            if (menu)
            {
                menu.Axes = Axes;
                Debug.Log(gameObject.scene);

                menu.Init();
            }
        }
    }
}
