/*
 * On start, sets the _Albedo texture on the first material of each of the three renderers from the
 * current cloak name. A name equal to "Blue" selects BlueTexture; any other name, including null,
 * selects RedTexture.
 */
using UnityEngine;

public class ExchangeClothes : MonoBehaviour
{

    #region Params

    #region Colors

    private readonly string BLUECLOAKCOLOR = "Blue";
    private readonly string TEXTURENAME = "_Albedo";

    #endregion

    #region Materials

    [SerializeField]
    private Renderer material_1;
    [SerializeField]
    private Renderer material_2;
    [SerializeField]
    private Renderer material_3;
    [SerializeField]
    private Texture RedTexture;
    [SerializeField]
    private Texture BlueTexture;

    #endregion

    #endregion

    #region Local

    private void Start()
    {
        string cloakColor = CollectionData.GetCurrentCloakName();
        if (cloakColor == BLUECLOAKCOLOR)
        {
            // Renderer.materials returns instanced copies, so only these renderers change, not the
            // shared material asset.
            material_1.materials[0].SetTexture(TEXTURENAME, BlueTexture);
            material_2.materials[0].SetTexture(TEXTURENAME, BlueTexture);
            material_3.materials[0].SetTexture(TEXTURENAME, BlueTexture);
        }
        else
        {
            material_1.materials[0].SetTexture(TEXTURENAME, RedTexture);
            material_2.materials[0].SetTexture(TEXTURENAME, RedTexture);
            material_3.materials[0].SetTexture(TEXTURENAME, RedTexture);
        }
    }

    #endregion
}
