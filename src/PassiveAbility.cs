/*
 * An Ability subtype with no members of its own, available from the component menu.
 */
using UnityEngine;

[AddComponentMenu("Ability/Passive Ability")]
public class PassiveAbility : Ability
{
}
