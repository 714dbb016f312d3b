// Stand-in for NGUI's UISpriteAnimation: a frame animation that the client only finds and removes; it keeps nothing.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
}
