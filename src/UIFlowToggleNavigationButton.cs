/*
 * A navigation button that shows whether its target screen is the one displayed. It listens to
 * m_ScreenToShow, and setting m_IsOn makes the button non-interactable while on and updates its
 * tint or sprite.
 */
using UnityEngine;using UnityEngine.UI;namespace DorreMex.Framework.GUITools{public class UIFlowToggleNavigationButton:UIFlowNavigationButton,IScreenStateListener{public enum ToggleType{NoChange,TintChange,SpriteChange}
/// <summary>
/// SpriteChange casts targetGraphic to Image, so it needs an Image graphic.
/// </summary>
public Color m_TintOn=Color.white;public Color m_TintOff=Color.white;public Sprite m_SpriteOn;public Sprite m_SpriteOff;public ToggleType m_ToggleType;private bool _m_IsOn=false;public bool m_IsOn{get{return _m_IsOn;}set{_m_IsOn=value;interactable=!value;if(targetGraphic!=null)
{switch(m_ToggleType)
{case ToggleType.TintChange:targetGraphic.color=_m_IsOn?m_TintOn:m_TintOff;break;case ToggleType.SpriteChange:((Image)targetGraphic).sprite=_m_IsOn?m_SpriteOn:m_SpriteOff;break;}}}}
protected override void Awake()
{base.Awake();if(m_ScreenToShow!=null)
m_ScreenToShow.AddListener(this);}
protected override void OnDestroy()
{base.OnDestroy();if(m_ScreenToShow!=null)
m_ScreenToShow.RemoveListener(this);}
public void OnScreenShown(UIFlowScreen screen)
{m_IsOn=true;}
public void OnScreenHidden(UIFlowScreen screen)
{m_IsOn=false;}}}
