/*
 * Pins a Scrollbar's handle size to m_ForcedSize on Awake, on each enable and on every value
 * change, overwriting any size set elsewhere at those points.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI;namespace DorreMex.Framework.Extensions{public class ScrollbarHandleSizeHack:MonoBehaviour{public float m_ForcedSize;private Scrollbar m_Scrollbar;public void Awake()
{m_Scrollbar=GetComponent<Scrollbar>();m_Scrollbar.onValueChanged.AddListener(OnValueChanged);OnValueChanged(0);}
public void OnEnable()
{OnValueChanged(0);}
private void OnValueChanged(float f)
{m_Scrollbar.size=m_ForcedSize;}}}
