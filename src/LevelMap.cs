/*
 * Builds a minimap texture for a Level, drawing each cell of the level's active bounds as a 3 by 3
 * block of pixels. AssignLevel caches a base picture of solid and open cells. GenerateMapTexture
 * copies that base, darkens or blanks cells by visibility, and draws markers over it. The markers
 * are portals, interactables, items, enemies and finally the player, each padded by one pixel.
 * Each any* flag records whether its kind of marker was drawn, and is correct only for the latest
 * GenerateMapTexture call. AssignLevel must run before GenerateMapTexture, because only it sets
 * m_level and the texture size. Marker choice also reads the global player through Demon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelMap {
	/// <summary>
	/// Each level cell becomes a square block of this many pixels per side.
	/// </summary>
	protected const Int32 k_cellSizeInPixels = 3;
	/// <summary>
	/// Remembered cells have their red, green and blue divided by this, with alpha unchanged.
	/// </summary>
	protected const Single k_rememberedColorDivisor = 4f;
	public static readonly Color k_outOfSightColor = new Color(0.033f, 0.033f, 0.033f, 1f);
	public static readonly Color k_solidColor = new Color(0.7f, 0.7f, 0.7f, 1f);
	public static readonly Color k_openColor = new Color(0.35f, 0.35f, 0.35f, 1f);
	public static readonly Color k_playerColor = new Color(0.1f, 1f, 0.1f, 1f);
	public static readonly Color k_enemyColor = new Color(1f, 0.1f, 0.1f, 1f);
	public static readonly Color k_upLevelMapColor = new Color(1f, 1f, 0f, 1f);
	public static readonly Color k_downLevelMapColor = new Color(0f, 1f, 1f, 1f);
	public static readonly Color k_intoBranchMapColor = new Color(1f, 0.5f, 0f, 1f);
	public static readonly Color k_interactableColor = new Color(0.5f, 0.125f, 0.5f, 1f);
	public static readonly Color k_dangerousInteractableColor = new Color(1f, 0.33f, 1f, 1f);
	public static readonly Color k_itemColor = new Color(0.33f, 0.33f, 1f, 1f);

	/// <summary>
	/// Set only by AssignLevel, and used by every other method.
	/// </summary>
	protected Level m_level;
	/// <summary>
	/// This flag and the six below are cleared and recomputed by every GenerateMapTexture call.
	/// </summary>
	protected Boolean m_anyBranchPortal;
	protected Boolean m_anyEnemy;
	protected Boolean m_anyItem;
	protected Boolean m_anyNextPortal;
	protected Boolean m_anyPreviousPortal;
	protected Boolean m_anyInteractable;
	protected Boolean m_anyDangerousInteractable;
	/// <summary>
	/// Texture width and height in pixels, fixed when the base matrix is built.
	/// </summary>
	protected IVector2 m_miniMapTextureSize = new IVector2(0, 0);
	/// <summary>
	/// Row-major pixels of the terrain-only picture. It is copied for each texture and never drawn
	/// on after it is built.
	/// </summary>
	protected List<Color> m_miniMapBaseColorMatrix = new List<Color>();

	public LevelMap() {
	}

	public Boolean anyBranchPortal => m_anyBranchPortal;
	public Boolean anyEnemy => m_anyEnemy;
	public Boolean anyItem => m_anyItem;
	public Boolean anyNextPortal => m_anyNextPortal;
	public Boolean anyPreviousPortal => m_anyPreviousPortal;
	public Boolean anyInteractable => m_anyInteractable;
	public Boolean anyDangerousInteractable => m_anyDangerousInteractable;
	public Level level => m_level;
	/// <summary>
	/// Assigning the same instance again returns early and keeps the cached base. The base is
	/// rebuilt only here, when a different level instance is assigned.
	/// </summary>
	public void AssignLevel(Level level) {
		if (m_level == level) {
			return;
		}
		m_level = level;
		GenerateBaseColorMatrix();
	}
	protected void GenerateBaseColorMatrix() {
		// The active bounds are inclusive, hence the +1. Example: minimum x 0 and maximum x 9
		// gives 10 cells, which is 30 pixels wide.
		m_miniMapTextureSize.x = (m_level.activeLevelMaximum.x - m_level.activeLevelMinimum.x + 1) * k_cellSizeInPixels;
		m_miniMapTextureSize.y = (m_level.activeLevelMaximum.y - m_level.activeLevelMinimum.y + 1) * k_cellSizeInPixels;
		Int32 pixelCount = m_miniMapTextureSize.x * m_miniMapTextureSize.y;
		m_miniMapBaseColorMatrix = new List<Color>(pixelCount);
		// The list must hold real entries, not just capacity, before AssignColorForCell writes to
		// it by index.
		for (Int32 i = 0; i < pixelCount; i++) {
			m_miniMapBaseColorMatrix.Add(k_outOfSightColor);
		}
		for (Int32 y = m_level.activeLevelMinimum.y; y <= m_level.activeLevelMaximum.y; y++) {
			for (Int32 x = m_level.activeLevelMinimum.x; x <= m_level.activeLevelMaximum.x; x++) {
				Cell cell = m_level.GetCell(new IVector2(x, y));
				// Every cell in bounds is painted, so no out-of-sight fill survives in the base.
				Color color = cell.solid ? k_solidColor : k_openColor;
				AssignColorForCell(m_miniMapBaseColorMatrix, new IVector2(x, y), color, 0);
			}
		}
	}
	/// <summary>
	/// Padding grows the block by that many pixels on each side. Pixels of a padded cell on the map
	/// edge that fall outside the texture are skipped.
	/// </summary>
	protected void AssignColorForCell(List<Color> colorMatrix, IVector2 position, Color color, Int32 padding) {
		// The pixel origin of the cell's block, measured from the active minimum.
		Int32 pixelX = (position.x - m_level.activeLevelMinimum.x) * k_cellSizeInPixels;
		Int32 pixelY = (position.y - m_level.activeLevelMinimum.y) * k_cellSizeInPixels;
		for (Int32 row = pixelY - padding; row < pixelY + k_cellSizeInPixels + padding; row++) {
			for (Int32 column = pixelX - padding; column < pixelX + k_cellSizeInPixels + padding; column++) {
				if (row < 0 || row >= m_miniMapTextureSize.y || column < 0 || column >= m_miniMapTextureSize.x) {
					continue;
				}
				// Row-major index. Texture2D.SetPixels fills rows from the bottom up, so row 0,
				// which is the minimum y, ends up at the bottom of the texture and north appears
				// up.
				colorMatrix[column + row * m_miniMapTextureSize.x] = color;
			}
		}
	}
	public Texture2D GenerateMapTexture() {
		// Markers go onto a copy so the cached base stays terrain-only for the next call.
		List<Color> colorMatrix = new List<Color>(m_miniMapBaseColorMatrix);
		m_anyBranchPortal = false;
		m_anyEnemy = false;
		m_anyItem = false;
		m_anyNextPortal = false;
		m_anyPreviousPortal = false;
		m_anyInteractable = false;
		m_anyDangerousInteractable = false;
		for (Int32 y = m_level.activeLevelMinimum.y; y <= m_level.activeLevelMaximum.y; y++) {
			for (Int32 x = m_level.activeLevelMinimum.x; x <= m_level.activeLevelMaximum.x; x++) {
				Cell cell = m_level.GetCell(new IVector2(x, y));
				// Cells in sight keep their base colour at full brightness.
				if (cell.visibilityLevel == VisibilityLevel.InSight) {
					continue;
				}
				Color color = k_outOfSightColor;
				if (cell.visibilityLevel == VisibilityLevel.Remembered) {
					// Reads the bottom-left pixel of this cell's own block. It still holds the
					// base colour, because this cell has not yet been repainted. Example: the open
					// colour 0.35 becomes 0.0875.
					color = colorMatrix[(x - m_level.activeLevelMinimum.x) * k_cellSizeInPixels + (y - m_level.activeLevelMinimum.y) * k_cellSizeInPixels * m_miniMapTextureSize.x];
					color.r /= k_rememberedColorDivisor;
					color.g /= k_rememberedColorDivisor;
					color.b /= k_rememberedColorDivisor;
				}
				AssignColorForCell(colorMatrix, new IVector2(x, y), color, 0);
			}
		}
		// Only usable portals on cells that are not out of sight are drawn. DownLevel and
		// OutOfBranch share one colour and one flag, and other portal types are skipped. Padding 1
		// makes each marker 5 by 5 pixels, spilling into neighbouring cells.
		foreach (Portal portal in m_level.portals) {
			if (portal.usable && m_level.GetCell(portal.position).visibilityLevel != VisibilityLevel.OutOfSight) {
				switch (portal.portalType) {
				case Portal.PortalType.UpLevel:
					AssignColorForCell(colorMatrix, portal.position, k_upLevelMapColor, 1);
					m_anyNextPortal = true;
					break;
				case Portal.PortalType.DownLevel:
				case Portal.PortalType.OutOfBranch:
					AssignColorForCell(colorMatrix, portal.position, k_downLevelMapColor, 1);
					m_anyPreviousPortal = true;
					break;
				case Portal.PortalType.IntoBranch:
					AssignColorForCell(colorMatrix, portal.position, k_intoBranchMapColor, 1);
					m_anyBranchPortal = true;
					break;
				}
			}
		}
		// Interactables whose danger is known use the brighter colour and set a separate flag.
		foreach (Interactable interactable in m_level.interactables) {
			if (m_level.GetCell(interactable.position).visibilityLevel != VisibilityLevel.OutOfSight) {
				if (interactable.knownDanger) {
					AssignColorForCell(colorMatrix, interactable.position, k_dangerousInteractableColor, 1);
					m_anyDangerousInteractable = true;
				} else {
					AssignColorForCell(colorMatrix, interactable.position, k_interactableColor, 1);
					m_anyInteractable = true;
				}
			}
		}
		foreach (Item item in m_level.items) {
			// With the ItemSense upgrade, items show even on cells that are out of sight.
			if (m_level.GetCell(item.position).visibilityLevel != VisibilityLevel.OutOfSight || Demon.player.HasUpgradeFlag(UpgradeFlag.ItemSense)) {
				AssignColorForCell(colorMatrix, item.position, k_itemColor, 1);
				m_anyItem = true;
			}
		}
		// With the EnemySense upgrade or a fully explored level, every enemy-faction character is
		// drawn, wherever it is and whatever the visibility.
		if (Demon.player.HasUpgradeFlag(UpgradeFlag.EnemySense) || m_level.fullyExplored) {
			foreach (Character character in m_level.characters) {
				if (character.faction == Faction.Enemy) {
					AssignColorForCell(colorMatrix, character.position, k_enemyColor, 1);
					m_anyEnemy = true;
				}
			}
		} else if (Demon.player.captureTarget is FeedCaptureable) {
			// Otherwise, only while the player's capture target is a FeedCaptureable, just the
			// enemy nearest by walk distance is drawn. On a tie, the first one found wins, and no
			// enemy means nothing is drawn.
			Int32 closestDistance = Int32.MaxValue;
			Character closestEnemy = null;
			// This search reads Demon.activeLevel, not m_level.
			foreach (Character character in Demon.activeLevel.characters) {
				if (character.faction == Faction.Enemy) {
					Int32 distance = GridUtility.GetWalkDistanceTo(Demon.player.position, character.position);
					if (distance < closestDistance) {
						closestEnemy = character;
						closestDistance = distance;
					}
				}
			}
			if (closestEnemy != null) {
				AssignColorForCell(colorMatrix, closestEnemy.position, k_enemyColor, 1);
				m_anyEnemy = true;
			}
		}
		// Drawn last so the player's marker covers any overlapping marker.
		AssignColorForCell(colorMatrix, Demon.player.position, k_playerColor, 1);
		// A 32-bit colour texture sized to the base matrix, with no mipmap chain.
		Texture2D texture = new Texture2D(m_miniMapTextureSize.x, m_miniMapTextureSize.y, TextureFormat.ARGB32, false);
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.filterMode = FilterMode.Trilinear;
		// SetPixels needs exactly width times height colours. The copy has that many because it
		// came from the base matrix, which was sized from the same values.
		texture.SetPixels(colorMatrix.ToArray());
		texture.Apply();
		// Each call allocates a new Texture2D, which the caller then owns.
		return texture;
	}
}
