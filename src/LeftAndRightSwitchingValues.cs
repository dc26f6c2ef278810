/*
 * Lets the left stick cycle a setting through fixed values while this item is selected. Each
 * change is saved to PlayerPrefs under the label text. A push changes one step; the next change
 * waits until the stick's X axis returns to exactly 0. BeSelected and Deselected gate input.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeftAndRightSwitchingValues : MonoBehaviour
{
    public Text nameText;
    public Text valueText;
    private int currentValueNumber;
    public string[] valueStr;
    private bool isSelected;
    private bool canChangeValue;
    private string strLeftStickXAxis = "LeftStickXAxis";
    private string strLeftStickYAxis = "LeftStickYAxis";


    // Start is called before the first frame update
    void Start()
    {
        // The value is stored under nameText.text and defaults to the first option. If the saved
        // string is not in valueStr, the text shows it but the index stays 0.
        valueText.text = PlayerPrefs.GetString(nameText.text, valueStr[0]);
        for (int i = 0; i < valueStr.Length; i++)
        {
            if (valueStr[i] == valueText.text)
            {
                currentValueNumber = i;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isSelected && canChangeValue)
        {
            // Left counts only when X is negative and below Y, e.g. X -0.8, Y 0 steps left. X
            // -0.5, Y -0.9 does not step left, because X is above Y.
            if (HardInputManager.instance.getAxis(strLeftStickXAxis,false) < HardInputManager.instance.getAxis(strLeftStickYAxis,false) &&
                HardInputManager.instance.getAxis(strLeftStickXAxis, false) < 0)
            {
                // Clamps at the first value; pushing left there rewrites and resaves the same
                // value.
                if (currentValueNumber > 0)
                {
                    valueText.text = valueStr[currentValueNumber - 1];
                    currentValueNumber--;
                }
                else
                {
                    valueText.text = valueStr[0];
                }

                PlayerPrefs.SetString(nameText.text, valueText.text);
                // Blocks further steps until the stick is released.
                canChangeValue = false;
            }

            // Right counts when X is positive and above Y, e.g. X 0.7, Y 0.2.
            if (HardInputManager.instance.getAxis(strLeftStickXAxis,false) > HardInputManager.instance.getAxis(strLeftStickYAxis,false) &&
                HardInputManager.instance.getAxis(strLeftStickXAxis, false) > 0)
            {
                // Clamps at the last value rather than wrapping.
                if (currentValueNumber < valueStr.Length - 1)
                {
                    valueText.text = valueStr[currentValueNumber + 1];
                    currentValueNumber++;
                }
                else
                {
                    valueText.text = valueStr[valueStr.Length - 1];
                }

                PlayerPrefs.SetString(nameText.text, valueText.text);
                canChangeValue = false;
            }
        }

        // Runs even while unselected, so release re-arms changes only on an exact 0 reading.
        if (HardInputManager.instance.getAxis(strLeftStickXAxis, false) == 0)
        {
            canChangeValue = true;
        }

    }

    public void BeSelected()
    {
        isSelected = true;
        canChangeValue = true;
    }

    /// <summary>
    /// Clearing both flags stops Update from changing values until BeSelected runs again.
    /// </summary>
    public void Deselected()
    {
        isSelected = false;
        canChangeValue = false;
    }
}
