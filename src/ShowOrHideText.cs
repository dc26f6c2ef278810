using UnityEngine;
using UnityEngine.UI;

public class ShowOrHideText : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Hides the object on start unless the build settings ask for the ISBN to be shown.
        this.gameObject.SetActive(BuildSettingsLoader.LoadedSettings.showISBN);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
