using UnityEngine;

//Types of modifiers that result in a stat penalty
public abstract class BrandBane : BrandModifier
{
    //Write the bane's penalty, greyed out when the brand isn't active
    public void WriteToTextArea(TextArea targetArea, int level, int totalBonusStrength, bool writeAsActive)
    {
        // When the brand is not active the penalty is drawn in the disabled color.
        if (writeAsActive)
        {
            targetArea.SetTextColor(TextArea.k_defaultTextColor);
        }
        else
        {
            targetArea.SetTextColor(TextArea.k_disabledTextColor);
        }

        targetArea.Write('\u001f');
        targetArea.Write(" ");

        _WriteToTextArea(targetArea, level, totalBonusStrength);
    }
}
