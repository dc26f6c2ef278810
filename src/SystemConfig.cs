/*
 * On Windows 7 only, Init starts a coroutine that loads W7ShiftSpace.reg from streaming assets,
 * hashes it with SHA-1, and imports it silently through regedit when the Base64 hash equals the
 * stored value. On other systems it does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using System.Security.Cryptography;
using System;

using Debug = UnityEngine.Debug;
using VA = VacuumShaders;

public class SystemConfig
{
    /// <summary>
    /// Setting when System start
    /// </summary>
    public static void Init()
    {
        FixShiftSpace();
    }

    #region Auto-Fix win7 bug of holding  Shift + Space 
    static void FixShiftSpace()
    {
        string osname = SystemInfo.operatingSystem;
        const string assoseName = "Windows 7";
        // Detection is a prefix match on SystemInfo.operatingSystem.
        bool is_win7 = osname.StartsWith(assoseName);

        if (is_win7)
        {
            // This static code has no MonoBehaviour of its own, so Const.helper's StartCoroutine
            // runs the coroutine.
            Const.helper.StartCoroutine(coroutineFixShiftSpace());
        }
    }
    static IEnumerator coroutineFixShiftSpace()
    {
        var input_path = Application.streamingAssetsPath + "/System/W7ShiftSpace.reg";
        WWW data = new WWW(input_path);
        // Yielding the WWW waits until the file has loaded before its bytes are hashed.
        yield return data;
        string hash = Hash(data.bytes);
        Debug.Log("W7ShiftSpace.reg " + hash);

        string validHash = "H5JZkXLn/x90ZdmFCTc9rdNUo3w=";
        // Any change to the file's bytes changes the hash, and then nothing is imported.
        bool is_valid = hash == validHash;
        if (is_valid)
        {
            // '/s' imports without prompting, and WaitForExit blocks the main thread until regedit
            // finishes.
            Process p = System.Diagnostics.Process.Start("regedit.exe", "/s " + input_path);
            p.WaitForExit();
            p.Close();
        }
    }
    public static string Hash(byte[] temp)
    {
        using (SHA1Managed sha1 = new SHA1Managed())
        {
            byte[] result = sha1.ComputeHash(temp);
            // The 20-byte SHA-1 digest becomes 28 Base64 characters, the form compared above.
            return Convert.ToBase64String(result);
        }
    }
    #endregion

}
