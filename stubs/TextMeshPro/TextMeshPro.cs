// Stand-in for TextMeshPro (TMPro, text plug-in): text components and font/sprite assets that hold their values;
// nothing is laid out or drawn.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Asset : ScriptableObject { }
    public class TMP_FontAsset : TMP_Asset { }
    public class TMP_SpriteAsset : TMP_Asset { }

    // TMP_Text derives from UI's MaskableGraphic in Unity; nothing in the game reaches it as a Graphic, so it stays a MonoBehaviour here.
    public abstract class TMP_Text : MonoBehaviour
    {
        public virtual string text { get; set; } = "";
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        public TMP_SpriteAsset spriteAsset { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
    }

    public class TextMeshPro : TMP_Text { }
    public class TextMeshProUGUI : TMP_Text { }
}
