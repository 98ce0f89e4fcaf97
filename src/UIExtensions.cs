/*
 * Extension methods for Unity UI. The SetValue overloads change a Slider, Toggle, InputField or
 * Dropdown without firing its change listeners: each swaps in an empty event, sets the value, then
 * puts the original event back. One static empty event per control type is shared by every call.
 * StringValue reads the label of the selected dropdown option, and the EventTrigger helpers either
 * add a typed pointer listener or remove every entry for one event type.
 */
using System;namespace DorreMex.Framework.Extensions{public static class UIExtensions{private static UnityEngine.UI.Slider.SliderEvent emptySliderEvent=new UnityEngine.UI.Slider.SliderEvent();private static UnityEngine.UI.Toggle.ToggleEvent emptyToggleEvent=new UnityEngine.UI.Toggle.ToggleEvent();private static UnityEngine.UI.InputField.OnChangeEvent emptyInputFieldEvent=new UnityEngine.UI.InputField.OnChangeEvent();private static UnityEngine.UI.Dropdown.DropdownEvent emptyDropdownEvent=new UnityEngine.UI.Dropdown.DropdownEvent();public static void SetValue(this UnityEngine.UI.Slider instance,float value)
{var oldValue=instance.onValueChanged;instance.onValueChanged=emptySliderEvent;instance.value=value;instance.onValueChanged=oldValue;}
public static void SetValue(this UnityEngine.UI.Toggle instance,bool value)
{var oldValue=instance.onValueChanged;instance.onValueChanged=emptyToggleEvent;instance.isOn=value;instance.onValueChanged=oldValue;}
public static void SetValue(this UnityEngine.UI.InputField instance,string value)
{var oldValue=instance.onValueChanged;instance.onValueChanged=emptyInputFieldEvent;instance.text=value;instance.onValueChanged=oldValue;}
public static void SetValue(this UnityEngine.UI.Dropdown instance,int value)
{var oldValue=instance.onValueChanged;instance.onValueChanged=emptyDropdownEvent;instance.value=value;instance.onValueChanged=oldValue;}
/// <summary>
/// Indexes options by the current value, so an empty options list throws.
/// </summary>
public static string StringValue(this UnityEngine.UI.Dropdown instance)
{return instance.options[instance.value].text;}
/// <summary>
/// Creates a new entry on each call, so adding the same listener twice makes two entries. It casts
/// the event data to PointerEventData, so it suits pointer event types only.
/// </summary>
public static void AddListener(this UnityEngine.EventSystems.EventTrigger trigger,UnityEngine.EventSystems.EventTriggerType eventType,Action<UnityEngine.EventSystems.PointerEventData>listener)
{UnityEngine.EventSystems.EventTrigger.Entry entry=new UnityEngine.EventSystems.EventTrigger.Entry();entry.eventID=eventType;entry.callback.AddListener((data)=>listener((UnityEngine.EventSystems.PointerEventData)data));trigger.triggers.Add(entry);}
/// <summary>
/// Walks backward so that removing an entry doesn't shift the entries still to be checked.
/// </summary>
public static void RemoveAllListeners(this UnityEngine.EventSystems.EventTrigger trigger,UnityEngine.EventSystems.EventTriggerType eventType)
{for(int index=trigger.triggers.Count-1;index>=0;index--)
{if(trigger.triggers[index].eventID==eventType)
{trigger.triggers.RemoveAt(index);}}}}}
