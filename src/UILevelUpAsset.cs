/*
 * Holds the level-up sound's AudioSource, assigned on the prefab; nothing here plays it.
 */
using UnityEngine;

//升级窗口预设上挂的资源：升级的声音
public class UILevelUpAsset : MonoBehaviour
{
	public AudioSource mLevelupSound;
}
