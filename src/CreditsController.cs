/*
 * Builds the credits list under contentTransform from the CreditsDefinition held by
 * creditsBgController each time the object is enabled, and destroys what it built when disabled.
 * Each organization becomes a position entry whose "成员们" child holds one profession entry per
 * name, and each profession entry holds a name entry; the thanks list follows as logo-and-name
 * entries. With supportMultiLanguages on, the configured language picks Chinese or English text;
 * with it off, both languages are written into separate child texts. Instantiated objects are
 * recorded in allNumbers so that OnDisable can remove them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsController : MonoBehaviour
{
    CreditsDefinition creditsDefinition;
    public CreditsBgController creditsBgController;
    public Transform contentTransform;
    public GameObject positionPrefab;
    public GameObject professionPrefab;
    public GameObject namePrefab;
    public GameObject thankPrefab;
    /// <summary>
    /// Filled with instantiated entries in OnEnable and emptied in OnDisable.
    /// </summary>
    public List<GameObject> allNumbers;
    bool isChinese;
    /// <summary>
    /// When true, a single language is shown; when false, both the Chinese and English texts are
    /// filled.
    /// </summary>
    public bool supportMultiLanguages = true;
    void OnEnable()
    {
        // languageSerialNumber is read as a Unity SystemLanguage value, and any of the three
        // Chinese variants selects Chinese text.
        SystemLanguage mSystemLanguage = (SystemLanguage)ConfigData.instance.languageSerialNumber;
        if (mSystemLanguage == SystemLanguage.Chinese || mSystemLanguage == SystemLanguage.ChineseSimplified || mSystemLanguage == SystemLanguage.ChineseTraditional)
        {
            isChinese = true;
        }
        else
        {
            isChinese = false;
        }
        // 读取文件
        creditsDefinition = creditsBgController.creditsDefinition;
        // 生成编制
        foreach (var organization in creditsDefinition.credit)
        {
            // Position entries are parented directly under contentTransform in definition order,
            // so they lay out in that order.
            var position = GameObject.Instantiate(positionPrefab);
            allNumbers.Add(position);
            
            // Assigning transform.parent keeps world values, so the anchored position and scale
            // are reset afterwards to the layout origin and unit scale.
            position.transform.parent = contentTransform;
            position.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            position.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            if (supportMultiLanguages)
            {
                if (isChinese)
                {
                    position.transform.Find("职位").GetComponent<Text>().text = organization.ChineseName;
                }
                else
                {
                    position.transform.Find("职位").GetComponent<Text>().text = organization.EnglishName;
                }
            }
            else
            {
                // Without a language choice, the Chinese title goes to "职位" and the English title
                // goes to its child "职位英文".
                position.transform.Find("职位").GetComponent<Text>().text =organization.ChineseName;
                position.transform.Find("职位/职位英文").GetComponent<Text>().text =organization.EnglishName;
            }
            // An organization with no names hides its member container.
            if (organization.names.Count < 1)
            {
                position.transform.Find("成员们").gameObject.SetActive(false);
            }

            // Each name gets its own profession entry inside the position's "成员们" child, and the
            // name entry goes inside that profession's own "成员们".
            foreach (var name in organization.names)
            {
                var profession = GameObject.Instantiate(professionPrefab);
                allNumbers.Add(profession);
                profession.transform.parent = position.transform.Find("成员们");
                profession.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                profession.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                if (supportMultiLanguages)
                {
                    if (isChinese)
                    {
                        // An empty Chinese profession hides the "职位" child, so only the name
                        // shows.
                        if (!string.IsNullOrEmpty(name.ProfessionCH))
                        {
                            profession.transform.Find("职位").GetComponent<Text>().text = name.ProfessionCH;
                        }
                        else
                        {
                            profession.transform.Find("职位").gameObject.SetActive(false);
                        }
                    }
                    else 
                    {
                        // English text goes to "职位英文"; when the English profession is empty, the
                        // "职位" child is hidden.
                        if (!string.IsNullOrEmpty(name.ProfessionEn))
                        {
                            profession.transform.Find("职位英文").GetComponent<Text>().text = name.ProfessionEn;
                        }
                        else
                        {
                            profession.transform.Find("职位").gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // With both languages shown, the profession is kept when either language has
                    // text, and hidden only when both are empty.
                    if (!string.IsNullOrEmpty(name.ProfessionCH) || !string.IsNullOrEmpty(name.ProfessionEn))
                    {
                        allNumbers.Add(profession);
                        profession.transform.parent = position.transform.Find("成员们");
                        profession.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                        profession.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                        profession.transform.Find("职位").GetComponent<Text>().text = name.ProfessionCH;
                        profession.transform.Find("职位英文").GetComponent<Text>().text = name.ProfessionEn;
                    }
                    else
                    {
                        profession.transform.Find("职位").gameObject.SetActive(false);
                    }
                }
                // A name entry is created for every name, whether or not its profession text is
                // shown.
                var nameItem = GameObject.Instantiate(namePrefab);
                allNumbers.Add(nameItem);
                nameItem.transform.parent = profession.transform.Find("成员们");
                nameItem.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
                nameItem.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                if (supportMultiLanguages)
                {
                    if (isChinese)
                    {
                        nameItem.GetComponent<Text>().text = name.ChineseName;
                    }
                    else
                    {
                        nameItem.GetComponent<Text>().text = name.EnglishName;
                    }
                }
                else
                {
                    // The Chinese name goes on the entry's own Text and the English name on its
                    // "名字英文" child.
                    nameItem.GetComponent<Text>().text = name.ChineseName;
                    nameItem.transform.Find("名字英文").GetComponent<Text>().text =name.EnglishName;
                }
            }
        }

        // 生成感谢名单
        foreach (var company in creditsDefinition.thanks)
        {
            // Thanks entries come after all organizations and are also placed directly under
            // contentTransform.
            var item = GameObject.Instantiate(thankPrefab);
            allNumbers.Add(item);
            item.transform.parent = contentTransform;
            item.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
            item.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

            // With supportMultiLanguages off, the logo children are left as they are in the
            // prefab.
            if (supportMultiLanguages)
            {
                if (isChinese)
                {
                    // Only the chosen language's logo is kept. It receives the sprite and opaque
                    // white, or is hidden when the definition has no icon for that language.
                    item.transform.Find("EN-Logo").gameObject.SetActive(false);
                    if (company.CH_Icon != null)
                    {
                        item.transform.Find("CH-Logo").GetComponent<Image>().sprite = company.CH_Icon;
                        item.transform.Find("CH-Logo").GetComponent<Image>().color = new Vector4(1,1,1,1);
                    }
                    else
                    {
                        item.transform.Find("CH-Logo").GetComponent<Image>().gameObject.SetActive(false);
                    }

                }
                else
                {
                    item.transform.Find("CH-Logo").gameObject.SetActive(false);
                    if (company.EN_Icon != null)
                    {
                        item.transform.Find("EN-Logo").GetComponent<Image>().sprite = company.EN_Icon;
                        item.transform.Find("EN-Logo").GetComponent<Image>().color = new Vector4(1, 1, 1, 1);
                    }
                    else
                    {
                        item.transform.Find("EN-Logo").GetComponent<Image>().gameObject.SetActive(false);
                    }
                }
            }
            // Single-language text always goes to the "ChineseName" child; only the two-language
            // mode also fills "EnglishName".
            if (supportMultiLanguages)
            {
                if (isChinese)
                {
                    item.transform.Find("ChineseName").GetComponent<Text>().text = company.ChineseName;
                }
                else
                {
                    item.transform.Find("ChineseName").GetComponent<Text>().text = company.EnglishName;
                }

            }
            else
            {
                item.transform.Find("ChineseName").GetComponent<Text>().text = company.ChineseName;
                item.transform.Find("EnglishName").GetComponent<Text>().text = company.EnglishName;
            }

        }
    }


    /// <summary>
    /// Destroys the objects built in OnEnable, skipping entries Unity already reports as destroyed,
    /// then clears the list so the next enable starts empty.
    /// </summary>
    void OnDisable()
    {
        foreach (var item in allNumbers)
        {
            if (item != null)
            {
                Destroy(item);
            }
        }
        allNumbers.Clear();
    }
}
