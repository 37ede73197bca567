/*
 * Writes a requirement's line into a text area behind a status marker: green when the brand holder
 * passes UsableByEntity, red 'x' when it fails, and default colour when there is no holder.
 */
using UnityEngine;

public abstract class BrandRequirement : BrandModifier {
	public void WriteToTextArea( TextArea targetArea, int level, int totalBoonStrength, Character brandHolder ) {
		if ( brandHolder != null ) {
			if ( UsableByEntity( brandHolder, level ) ) {
				targetArea.SetTextColor( new Color32( 0, 255, 0, 255 ) );
				targetArea.Write( 'û' );
				targetArea.Write( " " );
			}
			else {
				targetArea.SetTextColor( new Color32( 255, 0, 0, 255 ) );
				targetArea.Write( 'x' );
				targetArea.Write( " " );
			}
		}
		else {
			targetArea.SetTextColor( TextArea.k_defaultTextColor );
			targetArea.Write( 'ú' );
			targetArea.Write( " " );
		}
		
		// The colour is reset so the text written by _WriteToTextArea is not tinted by the marker.
		targetArea.SetTextColor( TextArea.k_defaultTextColor );
		_WriteToTextArea( targetArea, level, totalBoonStrength );
	}
}
