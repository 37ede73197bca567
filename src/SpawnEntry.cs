/*
 * Holds one serialized spawn reference, which can be an entity, a spawn group or a spawn table,
 * with a type tag choosing which one contents returns; the three references can only be set from
 * outside.
 */
using UnityEngine;

public class SpawnEntry {
	public SpawnEntry() {
	}
	
	public Entity entity {
		set { m_entity = value; }
	}
	public ISpawnable contents {
		get {
			switch(m_type) {
				case SpawnType.Entity:
					return m_entity;
				case SpawnType.SpawnGroup:
					return m_spawnGroup;
				case SpawnType.SpawnTable:
					return m_spawnTable;
			}
			
			return null;
		}
	}
	public SpawnGroup spawnGroup {
		set { m_spawnGroup = value; }
	}
	public SpawnTable spawnTable {
		set { m_spawnTable = value; }
	}
	public SpawnType type {
		get { return m_type; }
		// Any change of type clears all three references, so set type before assigning the
		// matching reference; setting the same type again keeps them.
		set {
			if(m_type != value) {
				m_entity = null;
				m_spawnGroup = null;
				m_spawnTable = null;
			}
			
			m_type = value;
		}
	}
	
	[SerializeField]
	private Entity m_entity;
	[SerializeField]
	private SpawnGroup m_spawnGroup;
	[SerializeField]
	private SpawnTable m_spawnTable;
	[SerializeField]
	private SpawnType m_type;
}
