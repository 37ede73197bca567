/*
 * Adds a stored colour tint that is written to the mesh's vertex colours. Temporary changes
 * through the modifier leave the stored tint unchanged, so ResetToStoredTint can restore it.
 */
using UnityEngine;

[AddComponentMenu("Art/Sprite/Tinted Sprite")]
public class TintedSprite : SimpleSprite
{
	[SerializeField]
	private Color32		m_tint					= new Color32(255, 255, 255, 255);
	public Color32		tint
						{
							get 
							{
								return new Color32(m_tint.r, m_tint.g, m_tint.b, m_tint.a);
							}
							set
							{
								// Vertex colours are rewritten only when some channel actually
								// changes.
								if (m_tint.r != value.r ||
									m_tint.g != value.g ||
									m_tint.b != value.b ||
									m_tint.a != value.a)
								{
									m_tint.r = value.r;
									m_tint.g = value.g;
									m_tint.b = value.b;
									m_tint.a = value.a;
									SetVertexColors(m_tint);
								}
							}
						}
	
	public override void Awake()
	{
		SetVertexColors(m_tint);
		SetUvs();
	}

	public void			ApplyStoredTintWithModifier(float multiplier)
	{
		// With a multiplier of 0.5, a red channel of 200 becomes 100. Alpha is unchanged.
		SetVertexColors(new Color32((byte)(m_tint.r * multiplier), (byte)(m_tint.g * multiplier), (byte)(m_tint.b * multiplier), m_tint.a));
	}

	public void			ResetToStoredTint()
	{
		SetVertexColors(m_tint);
	}

	protected void		SetVertexColors(Color32 newColor)
	{
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		if (mesh == null)
		{
			return;
		}

		// Four colours are written, one for each vertex of a quad mesh.
		mesh.colors32 = new Color32[] {newColor, newColor, newColor, newColor};
	}

}
