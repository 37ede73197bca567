/*
 * Base class for boons. WriteToTextArea sets the normal or the disabled text color from
 * writeAsActive, writes a marker character and a space, then hands off to _WriteToTextArea.
 */
using UnityEngine;


public abstract class BrandBoon : BrandModifier
{
    public void WriteToTextArea(TextArea targetArea, int level, int totalBoonStrength, bool writeAsActive)
    {
        if (writeAsActive)
            targetArea.SetTextColor(TextArea.k_defaultTextColor);
        else
            targetArea.SetTextColor(TextArea.k_disabledTextColor);

        targetArea.Write((char)30);
        targetArea.Write(" ");
        _WriteToTextArea(targetArea, level, totalBoonStrength);
    }

}
