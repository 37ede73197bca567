/*
 * A direct-targeted ability that adds no checks or behavior of its own to DirectAbility.
 */
using UnityEngine;

[AddComponentMenu("Ability/Alter Self Ability")]
public class AlterSelfAbility : DirectAbility
{
}
