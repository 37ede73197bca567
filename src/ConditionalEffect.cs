using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Effect/Conditional Effect")]
public class ConditionalEffect : Effect
{
    public override bool aggro { get { return m_effect.aggro; } }

    public override bool buffing { get { return m_effect.buffing; } }

    public override bool damaging { get { return m_effect.damaging;  } }

    public override bool debuffing { get { return  m_effect.debuffing; } }

    public override bool directlyDamaging { get { return m_effect.directlyDamaging; } }

    public override bool helpful { get { return m_effect.helpful; } }

    public override bool hostile { get { return m_effect.hostile; } }

    public override bool movement { get { return  m_effect.movement; } }

    public override bool restorative { get { return m_effect.restorative; } }

    [SerializeField]
    protected Effect m_effect;
    #if UNITY_EDITOR
#pragma warning disable 0414
	[SerializeField]
	protected int m_unrestrictedCount; // used by effect editor window
#pragma warning restore 0414
    #endif
	[SerializeField]
    protected List<AbilityRestriction> m_abilityRestrictions = new List<AbilityRestriction>();
    [SerializeField]
    protected List<AbilityEntityRestriction> m_targetRestrictions = new List<AbilityEntityRestriction>();
    
    public override int EvaluateForAi(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (EvaluateConditions(sourceAbility, source, target))
        {
            return m_effect.EvaluateForAi(source, sourceAbility, target, targetPosition, attenuation, parameter);
        }

        return 0;
    }

    public override Effect ResolveCompoundEffect(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (EvaluateConditions(sourceAbility, source, target))
        {
            return m_effect.ResolveCompoundEffect(source, sourceAbility, target, targetPosition, attenuation, parameter);
        }

        return this;
    }

    public override void Process(Entity source, ActiveAbility sourceAbility,
        Entity target, IVector2 targetPosition, int attenuation, int parameter)
    {
        if (EvaluateConditions(sourceAbility, source, target))
        {
            m_effect.Process(source, sourceAbility, target, targetPosition, attenuation, parameter);
        }
        return;
    }

    public bool EvaluateAbilityConditions(ActiveAbility ability)
    {
        foreach (AbilityRestriction restriction in m_abilityRestrictions)
        {
            if (!restriction.Check(ability))
            {
                return false;
            }
        }

        return true;
    }

    protected bool EvaluateConditions(ActiveAbility sourceAbility, Entity source, Entity target)
    {
        if (!EvaluateAbilityConditions(sourceAbility))
        {
            return false;
        }

        // Target restrictions are never ignored.
        foreach (AbilityEntityRestriction restriction in m_targetRestrictions)
        {
            if (!restriction.Check(sourceAbility, source, target))
            {
                return false;
            }
        }

        return true;
    }
}
