/*
 * Serializable chest definition edited in the inspector: sprite, chest type, display name, price
 * and the content settings rewards are rolled from; the Odin attributes only arrange the inspector
 * layout.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class ChestProfile
{
	
	[BoxGroup("General Settings"),HorizontalGroup("General Settings/Split",55f,LabelWidth = 70f),PreviewField(55f,ObjectFieldAlignment.Left),HideLabel]public Sprite sprite;
	[BoxGroup("General Settings"),VerticalGroup("General Settings/Split/Meta"),EnumToggleButtons]
	public ChestType type;
	[BoxGroup("General Settings"), VerticalGroup("General Settings/Split/Meta")] public string name;
	[BoxGroup("General Settings"), VerticalGroup("General Settings/Split/Meta")] public int price;
	[BoxGroup("宝箱内容设置")]
	[HideLabel]
	public ChestContent contentSetting = new ChestContent();
	
}
