/*
 * Abstract capture-penalty component: subclasses give note lines and apply the penalty; IsSerious
 * defaults to false.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CapturePenalty : MonoBehaviour
{
  public abstract LinkedList<string> GenerateNotesStrings();
  public virtual bool IsSerious()
  {
    return false;
  }
  
  public abstract void ApplyPenalty(Entity captureableEntity);
}
