/*
 * Abstract component that reports whether a capture requirement is met and describes it as text.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CaptureRequirement : MonoBehaviour
{
  public abstract string GenerateLinkImpossibleString();
  public abstract LinkedList<string> GenerateNotesStrings();
  public abstract bool IsRequirementMet();
}
