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
                    // ReadFileToData puts persistentDataPath in front, so the file is given relative
                    // to it and is read from where it was found, subfolders included.
                    HandleData.instance.ReadFileToData(Path.GetRelativePath(Application.persistentDataPath, files[i].FullName));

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
