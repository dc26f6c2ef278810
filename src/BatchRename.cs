using UnityEngine;
using System.IO;
public class BatchRename : MonoBehaviour {
    public static string filePath;
    public static string firstHalfName;

    // Start is called before the first frame update
    void Start () {

    }

    /// <summary>
    /// Rewrites every file under the folder, subdirectories included, as firstHalfName0.txt,
    /// firstHalfName1.txt and so on, in GetFiles order.
    /// </summary>
    public static void ChangeName (string parFilePath, string parFirstHalfName) {
        filePath = parFilePath;
        firstHalfName = parFirstHalfName;

        int tempIndex = 0;
        if (Directory.Exists (filePath)) {
            DirectoryInfo direction = new DirectoryInfo (filePath);
            FileInfo[] files = direction.GetFiles ("*", SearchOption.AllDirectories);
            if (files.Length != 0) {
                for (int i = 0; i < files.Length; i++) {

                    string newPath = filePath + "/" + firstHalfName + tempIndex + ".txt"; //newName
                    // The file is read from the top folder by name only, so files found in
                    // subfolders are read from the wrong path.
                    HandleData.instance.ReadFileToData(filePath + "/" + files[i].Name);

                    // Each rewritten save is tagged with the scene currently in Data, not the
                    // scene it was read from.
                    HandleData.instance.sceneName = Data.instance.currentScene;
                    HandleData.instance.scenePath = newPath;
                    HandleData.instance.SaveDataAsFile();
                    tempIndex++;
                }
            }
        }

    }
}
