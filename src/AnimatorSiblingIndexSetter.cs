/*
 * Reorders a descendant from an animation event: the event's string names the transform, found
 * depth-first, and its int becomes the new sibling index.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Text;using UnityEngine;public class AnimatorSiblingIndexSetter:MonoBehaviour{public void SetSiblingIndex(AnimationEvent e)
{var child=FindDeepChild(transform,e.stringParameter);child.SetSiblingIndex(e.intParameter);}
/// <summary>
/// Tries aParent.Find first, then recurses into each child in order, returning the first match or
/// null.
/// </summary>
public Transform FindDeepChild(Transform aParent,string aName)
{var result=aParent.Find(aName);if(result!=null)
return result;foreach(Transform child in aParent)
{result=FindDeepChild(child,aName);if(result!=null)
return result;}
return null;}}
