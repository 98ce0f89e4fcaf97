/*
 * Extension helpers for transform hierarchies: they destroy all children, build a slash-separated
 * path from the root, apply a layer recursively, and move children up to the grandparent and back.
 * DeparentChildren returns the array that Reparent takes, so the two are used as a pair around
 * work that needs the children detached.
 */
namespace DorreMex.Framework.Extensions{public static class TransformExtensions{public static void ClearChildren(this UnityEngine.Transform t){for(int i=t.childCount-1;i>=0;i--)
UnityEngine.Object.Destroy(t.GetChild(i).gameObject);}
public static string GetPath(this UnityEngine.Transform current)
{if(current.parent==null)
return"/"+current.name;return current.parent.GetPath()+"/"+current.name;}
/// <summary>
/// Walks from last to first so each GetChild index is still valid after later children leave. The
/// array keeps the original order, so Reparent, appending from index 0 upward, restores that order.
/// </summary>
public static UnityEngine.Transform[]DeparentChildren(this UnityEngine.Transform t)
{int childCount=t.childCount;UnityEngine.Transform[]children=new UnityEngine.Transform[childCount];for(int childIter=childCount-1;childIter>=0;childIter--)
{children[childIter]=t.GetChild(childIter);t.GetChild(childIter).SetParent(t.parent);}return children;}
public static void Reparent(this UnityEngine.Transform t,UnityEngine.Transform[]children)
{for(int i=0;i<children.Length;i++)
{children[i].SetParent(t);}}
public static void SetLayer(this UnityEngine.Transform t,int layer)
{t.gameObject.layer=layer;foreach(UnityEngine.Transform child in t)
{child.SetLayer(layer);}}}}
