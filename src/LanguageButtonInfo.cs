/*
 * Sits on a language button and holds the language it selects and the logo texture that goes with
 * it.
 */
using UnityEngine;

public class LanguageButtonInfo : MonoBehaviour
{
    public SystemLanguage systemLanguage;
    public Texture mandyLogoTexture;
}
