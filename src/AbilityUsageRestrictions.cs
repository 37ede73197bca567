/*
 * Each class is a test, added through the component menu, that decides from the source entity and
 * the target cell whether an ability may be used. Most tests read targetCell.character. They fail
 * when it, or the component they need (damageable, enchantable, resistances, brandable), is null,
 * and otherwise test a single condition such as health percentage, an enchantment or a resistance
 * level. A few scan every entity in targetCell.entities or ask Demon.activeLevel about movement
 * instead. When debugMessages is true, a failing test also logs its reason through Debug.LogError;
 * the returned value is the same either way.
 */
using UnityEngine;

/// <summary>
/// Passes if at least one position returned around the target cell is somewhere the source could
/// move to and could also see from where it stands now.
/// </summary>
[AddComponentMenu("Ability/Restrictions/CanMoveAndSeeAdjacentToTarget")]
public class CanMoveAndSeeAdjacentToTarget : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // The candidate positions come from GridUtility in its own order. The loop stops at the
        // first position that satisfies both tests.
        var wholeList = GridUtility.GetPositionsAroundPoint(targetCell.position, 1, 1);
        foreach (var toCheck in wholeList)
        {
            // The movement test runs first, and because && short-circuits, sight is only checked
            // for positions the source could move to. Sight is measured from source.position, the
            // caster's current location, not from the candidate position.
            if (Demon.activeLevel.CanEntityMoveTo(source, toCheck) && SightUtility.CanSee(source, source.position, toCheck))
            {
                return true;
            }
        }

        // Reached when GridUtility returned no positions or none of them passed both tests.
        if (debugMessages)
        {
            Debug.LogError("CanMoveAndSeeAdjacentToTarget violation: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain an adjacent position " + source.messageName + " can see and could move to.");
        }
        return false;
    }
}
/// <summary>
/// Asks the active level whether the source could move onto the target cell itself. Sight is not
/// checked here.
/// </summary>
[AddComponentMenu("Ability/Restrictions/Can Move To Target")]
public class CanMoveToTarget : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        if (Demon.activeLevel.CanEntityMoveTo(source, targetCell.position))
        {
            return true;
        }

        if (debugMessages)
        {
            Debug.LogError("CanMoveToTarget violation: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " is not one " + source.messageName + " can move to.");
        }
        return false;
    }
}
[AddComponentMenu("Ability/Restrictions/Caster Is Wounded")]
public class CasterIsWounded : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // The as-cast yields null for any source that is not a Character, and that source then
        // fails the same way as one without a damageable component.
        var character = (source as Character);
        // A percentHealth of exactly 50 passes and anything above 50 fails. This is the same
        // threshold MustTargetWounded applies to the target.
        if (character == null || character.damageable == null || character.damageable.percentHealth > 50)
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Source is not a character with 50% or less health.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/Must Target Branded")]
public class MustTargetBranded : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Requires an actual brand object on the brandable component. A brandable with a null
        // brand fails the same as having no brandable at all.
        if (targetCell.character == null || targetCell.character.brandable == null || targetCell.character.brandable.brand == null)
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with a Brand.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetCharacter")]
public class MustTargetCharacter : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Looks at every entity on the cell rather than targetCell.character and passes on the
        // first one that is a Character. An empty cell fails.
        foreach (var character in targetCell.entities)
        {
            if (character is Character)
            {
                return true;
            }
        }

        if (debugMessages)
        {
            Debug.LogError("MustTargetCharacter violation: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character.");
        }

        return false;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetDistrustful")]
public class MustTargetDistrustful : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // The null checks come first so that HasEnchantment is only called on an existing
        // enchantable. A missing character or component fails before any enchantment is queried.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.HasEnchantment(EnchantmentType.Distrust)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with Distrust status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetEnemy")]
public class MustTargetEnemy : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Reactions are asked from the source's side through source.GetReaction, and the loop
        // passes on the first entity rated Hostile. An empty cell fails.
        foreach (var other in targetCell.entities)
        {
            if (source.GetReaction(other) == Reaction.Hostile)
            {
                return true;
            }
        }

        if (debugMessages)
        {
            Debug.LogError("MustTargetEnemy violation: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain an entity " + source.messageName + " considers an enemy.");
        }
        return false;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetHealthy")]
public class MustTargetHealthy : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Passes only above 50 percent, so 51 passes and 50 fails. A target without a damageable
        // component fails whatever its health.
        if (targetCell.character == null || targetCell.character.damageable == null || (targetCell.character.damageable.percentHealth <= 50))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with more than 50% health.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetNonDisabled")]
public class MustTargetNonDisabled : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Unlike most tests here, a character with no enchantable component passes. Only a missing
        // character, or one whose enchantable reports a disabling enchantment, fails.
        if (targetCell.character == null || ((targetCell.character.enchantable != null && targetCell.character.enchantable.AnyDisablingEnchantment())))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a non-disabled character.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetNonEnemy")]
public class MustTargetNonEnemy : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // This is not the negation of MustTargetEnemy. A cell holding one hostile and one neutral
        // entity passes both tests, and an empty cell fails both.
        foreach (var other in targetCell.entities)
        {
            if (source.GetReaction(other) != Reaction.Hostile)
            {
                return true;
            }
        }

        if (debugMessages)
        {
            Debug.LogError("MustTargetEnemy violation: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain an entity " + source.messageName + " considers a non-enemy.");
        }
        return false;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetNonUnique")]
public class MustTargetNonUnique : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Any character flagged unique is rejected, as is an empty cell.
        if (targetCell.character == null || targetCell.character.unique)
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a non-unique character.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetNotWeakToDark")]
public class MustTargetNotWeakToDark : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Every Dark level other than Weak passes. A target with no resistances component fails
        // both this test and MustTargetWeakToDark, so the two are not exact opposites.
        if (targetCell.character == null || targetCell.character.resistances == null || (targetCell.character.resistances.GetResistanceLevel(ResistanceType.Dark) == ResistanceLevel.Weak))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character that is not weak to Dark.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetNotWeakToLight")]
public class MustTargetNotWeakToLight : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // This is the Light counterpart of the Dark check above, with the same rule that a missing
        // resistances component fails.
        if (targetCell.character == null || targetCell.character.resistances == null || (targetCell.character.resistances.GetResistanceLevel(ResistanceType.Light) == ResistanceLevel.Weak))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character that is not weak to Light.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetSummoner")]
public class MustTargetSummoner : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // A type test on the target itself. Instances of any class derived from Summoner also
        // pass, because `is` accepts derived types.
        if (targetCell.character == null || !(targetCell.character is Summoner))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a summoner.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetSummonerDemon")]
public class MustTargetSummonerDemon : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // In the first stage, the leader that AiController.GetLeaderOf reports for the target's
        // aiController must be a Summoner. A missing character fails before aiController is read.
        if (targetCell.character == null || !(AiController.GetLeaderOf(targetCell.character.aiController) is Summoner))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a summoner's demon.");
            }
            return false;
        }

        // Only reached when the leader test passed, so this cast relies on GetLeaderOf returning
        // that same Summoner again.
        var summoner = (AiController.GetLeaderOf(targetCell.character.aiController) as Summoner);
        // In the second stage, following a Summoner leader is not enough: the target must also be
        // in that summoner's stable. Both stages log the same message, so the log does not show
        // which stage failed.
        if (!summoner.StableContains(targetCell.character))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a summoner's demon.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetUnmodified")]
public class MustTargetUnmodified : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Only a prefix equal to string.Empty passes. Any other prefix, including null, counts as
        // modified.
        if (targetCell.character == null || (targetCell.character.prefix != string.Empty))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain an unmodified character.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetWeakToDark")]
public class MustTargetWeakToDark : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Requires exactly the Weak level for Dark; every other level fails, as does a missing
        // resistances component.
        if (targetCell.character == null || targetCell.character.resistances == null || (targetCell.character.resistances.GetResistanceLevel(ResistanceType.Dark) != ResistanceLevel.Weak))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character that is weak to Dark.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetWeakToLight")]
public class MustTargetWeakToLight : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // This is the Light counterpart of the Weak-to-Dark test.
        if (targetCell.character == null || targetCell.character.resistances == null || (targetCell.character.resistances.GetResistanceLevel(ResistanceType.Light) != ResistanceLevel.Weak))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character that is weak to Light.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetWithBodyStatus")]
public class MustTargetWithBodyStatus : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Asks whether any enchantment of the Body resistance type is present, rather than
        // checking for a single named enchantment.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.AnyEnchantmentOfType(ResistanceType.Body)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with a Body status effect.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustWithTargetCharm")]
public class MustTargetWithCharm : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // This and the other With-status tests below share one pattern: they need a character
        // whose enchantable component currently holds the named enchantment, and none of the
        // character's other enchantments affect the result.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.HasEnchantment(EnchantmentType.Charm)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with Charm status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/Must Target With Held")]
public class MustTargetWithHeld : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Held is read as a level rather than an enchantment flag. A heldLevel of 1 or more
        // passes, and 0 or any negative value fails.
        if (targetCell.character == null || targetCell.character.enchantable == null || (targetCell.character.enchantable.heldLevel <= 0))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character who is Held.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/Must Target Ignite")]
public class MustTargetWithIgnite : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Ignite is queried through HasEnchantment like the other status tests.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.HasEnchantment(EnchantmentType.Ignite)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with Ignite status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetInfection")]
public class MustTargetWithInfection : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Infection uses the same pattern; a character without an enchantable component fails.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.HasEnchantment(EnchantmentType.Infection)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with Infection status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/Must Target Melting")]
public class MustTargetWithMelting : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Melting follows the same pattern as the other status tests.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.HasEnchantment(EnchantmentType.Melting)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with Melting status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetWithoutAgony")]
public class MustTargetWithoutAgony : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // An inverted test: a character holding Agony fails. A character with no enchantable
        // component also fails, even though it cannot hold Agony.
        if (targetCell.character == null || targetCell.character.enchantable == null || (targetCell.character.enchantable.HasEnchantment(EnchantmentType.Agony)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character without Agony status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetWithoutMended")]
public class MustTargetWithoutMended : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // This has the same inverted shape as the Agony test, applied to Mended, including failure
        // when enchantable is missing.
        if (targetCell.character == null || targetCell.character.enchantable == null || (targetCell.character.enchantable.HasEnchantment(EnchantmentType.Mended)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character without Mended status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetWithPanic")]
public class MustTargetWithPanic : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Panic is queried in the same way as the other status tests.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.HasEnchantment(EnchantmentType.Panic)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with Panic status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetShock")]
public class MustTargetWithShock : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Shock is queried in the same way as the other status tests.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.HasEnchantment(EnchantmentType.Shock)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with Shock status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustWithTargetSleep")]
public class MustTargetWithSleep : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Sleep is queried in the same way as the other status tests.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.HasEnchantment(EnchantmentType.Sleep)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with Sleep status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/MustTargetStone")]
public class MustTargetWithStone : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // Stone is queried in the same way as the other status tests.
        if (targetCell.character == null || targetCell.character.enchantable == null || !(targetCell.character.enchantable.HasEnchantment(EnchantmentType.Stone)))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with Stone status.");
            }
            return false;
        }
        return true;
    }
}
[AddComponentMenu("Ability/Restrictions/Must Target Wounded")]
public class MustTargetWounded : AbilityUsageRestriction
{
    public override bool Check(ActiveAbility ability, Entity source, Cell targetCell, bool debugMessages)
    {
        // A percentHealth of 50 passes and anything above 50 fails. Together with
        // MustTargetHealthy, this puts every target that has a damageable component into exactly
        // one of the two tests.
        if (targetCell.character == null || targetCell.character.damageable == null || (targetCell.character.damageable.percentHealth > 50))
        {
            if (debugMessages)
            {
                Debug.LogError("Ability.CanUse: Target position of (" + targetCell.position.x + ", " + targetCell.position.y + " does not contain a character with 50% or less health.");
            }
            return false;
        }
        return true;
    }
}
