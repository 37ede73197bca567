/*
 * Holds shared effect assets set in the inspector and serves them through a static lookup keyed by
 * CommonEffectId. Awake copies every serialized field into one static list, and Get reads that
 * list by casting the id to an index. The position of each Add call is therefore what ties an id
 * to its effect. Because the list is static, any code can look effects up without a reference to
 * the component, but only after an instance has woken.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Effect/Common Effect Set")]
public class CommonEffectSet : MonoBehaviour
{
    [SerializeField]
    protected Effect m_infectious;
    [SerializeField]
    protected Effect m_venomous;
    [SerializeField]
    protected Effect m_crusader;
    [SerializeField]
    protected Effect m_aurastrikeFire;
    [SerializeField]
    protected Effect m_aurastrikeIgnite;
    [SerializeField]
    protected Effect m_aurastrikeIce;
    [SerializeField]
    protected Effect m_aurastrikeChill;
    [SerializeField]
    protected Effect m_aurastrikeElectricity;
    [SerializeField]
    protected Effect m_aurastrikeShock;
    [SerializeField]
    protected Effect m_nightbringer;
    [SerializeField]
    protected Effect m_terrifying;
    [SerializeField]
    protected Effect m_dominator;
    [SerializeField]
    protected Effect m_accursed;
    [SerializeField]
    protected Effect m_headwind;
    [SerializeField]
    protected Effect m_boltChainElectricity;
    [SerializeField]
    protected Effect m_boltChainShock;
    [SerializeField]
    protected Effect m_bloodRot;
    [SerializeField]
    protected Effect m_judgeMien;
    [SerializeField]
    protected Effect m_frostbite;
    [SerializeField]
    protected Effect m_exorcistMien;
    [SerializeField]
    protected Effect m_heavyhanded;
    [SerializeField]
    protected Effect m_witchMien;
    [SerializeField]
    protected Effect m_icebreaker;
    [SerializeField]
    protected Effect m_handOfLight;
    [SerializeField]
    protected Effect m_handOfNight;
    [SerializeField]
    protected Effect m_brainKnocker;
    [SerializeField]
    protected Effect m_crippler;
    [SerializeField]
    protected Effect m_numbing;
    [SerializeField]
    protected Effect m_silverHand;
    [SerializeField]
    protected Effect m_fleshRot;
    [SerializeField]
    protected Effect m_lungRot;
    [SerializeField]
    protected Effect m_blinding;
    [SerializeField]
    protected Effect m_melting;
    [SerializeField]
    protected Effect m_petrifying;
    [SerializeField]
    protected Effect m_tangler;
    [SerializeField]
    protected Effect m_rabblerouser;
    [SerializeField]
    protected Effect m_heatCooldown;
    [SerializeField]
    protected Effect m_coldCooldown;
    [SerializeField]
    protected Effect m_voltageCooldown;
    [SerializeField]
    protected Effect m_blindingVapor;
    [SerializeField]
    protected Effect m_burningVapor;
    [SerializeField]
    protected Effect m_toxicVapor;
    [SerializeField]
    protected Effect m_chokingVapor;
    [SerializeField]
    protected Effect m_dizzyingVapor;
    [SerializeField]
    protected Effect m_witheringVapor;
    [SerializeField]
    protected Effect m_corrosiveVapor;

    /// <summary>
    /// The list is static and every instance that wakes clears it and adds its 46 entries, which
    /// means only the last instance to wake is used.
    /// </summary>
    protected static List<Effect> m_commonEffects = new List<Effect>((int)CommonEffectId.CorrosiveVapor + 1);
 
    public void Awake()
    {        
        // Without clearing, a later Awake would append after the earlier 46 entries. Ids would
        // then keep resolving to the first instance's effects.
        m_commonEffects.Clear();
        // The add order is the index order Get relies on: m_infectious sits at index 0, m_venomous
        // at 1, and so on. Inserting or moving a line here shifts every later id onto a different
        // effect.
        m_commonEffects.Add(m_infectious);
        m_commonEffects.Add(m_venomous);
        m_commonEffects.Add(m_crusader);
        m_commonEffects.Add(m_aurastrikeFire);
        m_commonEffects.Add(m_aurastrikeIgnite);
        m_commonEffects.Add(m_aurastrikeIce);
        m_commonEffects.Add(m_aurastrikeChill);
        m_commonEffects.Add(m_aurastrikeElectricity);
        m_commonEffects.Add(m_aurastrikeShock);
        m_commonEffects.Add(m_nightbringer);
        m_commonEffects.Add(m_terrifying);
        m_commonEffects.Add(m_dominator);
        m_commonEffects.Add(m_accursed);
        m_commonEffects.Add(m_headwind);
        m_commonEffects.Add(m_boltChainElectricity);
        m_commonEffects.Add(m_boltChainShock);
        m_commonEffects.Add(m_bloodRot);
        m_commonEffects.Add(m_judgeMien);
        m_commonEffects.Add(m_frostbite);
        m_commonEffects.Add(m_exorcistMien);
        m_commonEffects.Add(m_heavyhanded);
        m_commonEffects.Add(m_witchMien);
        m_commonEffects.Add(m_icebreaker);
        m_commonEffects.Add(m_handOfLight);
        m_commonEffects.Add(m_handOfNight);
        m_commonEffects.Add(m_brainKnocker);
        m_commonEffects.Add(m_crippler);
        m_commonEffects.Add(m_numbing);
        m_commonEffects.Add(m_silverHand);
        m_commonEffects.Add(m_fleshRot);
        m_commonEffects.Add(m_lungRot);
        m_commonEffects.Add(m_blinding);
        m_commonEffects.Add(m_melting);
        m_commonEffects.Add(m_petrifying);
        m_commonEffects.Add(m_tangler);
        m_commonEffects.Add(m_rabblerouser);
        m_commonEffects.Add(m_heatCooldown);
        m_commonEffects.Add(m_coldCooldown);
        m_commonEffects.Add(m_voltageCooldown);
        m_commonEffects.Add(m_blindingVapor);
        m_commonEffects.Add(m_burningVapor);
        m_commonEffects.Add(m_toxicVapor);
        m_commonEffects.Add(m_chokingVapor);
        m_commonEffects.Add(m_dizzyingVapor);
        m_commonEffects.Add(m_witheringVapor);
        // The capacity given at construction, CorrosiveVapor + 1, is only a size hint. Adding more
        // entries still works, but lookups depend solely on the add order.
        m_commonEffects.Add(m_corrosiveVapor);
    }

    /// <summary>
    /// Get does no bounds or null check. Before any Awake has run, or for an index past the last
    /// entry, the List indexer throws ArgumentOutOfRangeException. An inspector field left
    /// unassigned comes back as null.
    /// </summary>
    public static Effect Get(CommonEffectId commonEffectId)
    {
        return m_commonEffects[(int)commonEffectId];
    }


}
