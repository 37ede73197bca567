/*
 * Draws a condition's line in a text area, prefixed by a marker. A green marker means the holder
 * meets the condition at this level, a red 'x' means it does not, and a neutral marker in the
 * default color means no holder was given.
 */
using UnityEngine;

public abstract class BrandCondition : BrandModifier
{
    public void WriteToTextArea(TextArea targetArea, int level, int totalBoonStrength, Character brandHolder)
    {
        if (brandHolder != null)
        {
            if (UsableByEntity(brandHolder, level))
            {
                targetArea.SetTextColor(new Color32(0, 255, 0, 255));
                targetArea.Write('û');
                targetArea.Write(" ");
            }
            else
            {
                targetArea.SetTextColor(new Color32(255, 0, 0, 255));
                targetArea.Write('x');
                targetArea.Write(" ");
            }
        }
        else
        {
            targetArea.SetTextColor(TextArea.k_defaultTextColor);
            targetArea.Write('ú');
            targetArea.Write(" ");
        }

        // Resets the color so the description is not drawn in the marker's green or red.
        targetArea.SetTextColor(TextArea.k_defaultTextColor);
        _WriteToTextArea(targetArea, level, totalBoonStrength);
    }
}
