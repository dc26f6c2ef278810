using UnityEngine;
using TMPro;


public class TextMeshProTypewriter : MonoBehaviour
{
    public TextMeshProUGUI textMeshProUGUI;
    private string content;
    public float totalTime;
    private float stepTime;
    // Start is called before the first frame update
    void Start()
    {
        content = textMeshProUGUI.text;
        // Seconds per character, for example 2 seconds over 40 characters gives 0.05. An empty
        // text divides by zero and gives infinity.
        stepTime = totalTime / content.Length;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
