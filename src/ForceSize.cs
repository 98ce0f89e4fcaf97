/*
 * Holds a width, height and ratio set in the Inspector; Start and Update are empty.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI;namespace DorreMex.Framework.Extensions{public class ForceSize:MonoBehaviour{public int Width;public int Height;public float Ratio=1f;
void Start(){}
void Update()
{}}}
