using UnityEngine;

// This type of ability is a work-in-progress placeholder. It has no functionality.
[AddComponentMenu("Ability/Placeholder Ability")]
public class PlaceholderAbility : DirectAbility
{
}
