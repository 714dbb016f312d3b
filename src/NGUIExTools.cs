/*
 * Holds shared UI helpers: the UI layer index, a dynamic-string hook, and muting of button sounds
 * through the sound volume.
 */
using UnityEngine;

public static class NGUIExTools
{
	public delegate bool GetDynString(uint dynId, ref string result);

	public static int mUILayer = LayerMask.NameToLayer("UI");

	//动态字符串（由服务器下发的字符串id取文字）
	public static GetDynString getDynString;

	//暂停界面按钮的声音
	public static void SetButtonSoundPause(bool pause)
	{
		NGUITools.soundVolume = pause ? 0f : 1f;
	}
}
