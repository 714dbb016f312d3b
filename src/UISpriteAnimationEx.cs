using UnityEngine;

/// <summary>
/// A sprite animation played by hand: BeginSpriteAnimation shows it for one loop of
/// secondPerLoop seconds, EndSpriteAnimation hides it.
/// </summary>
public class UISpriteAnimationEx : MonoBehaviour
{
    public float secondPerLoop = 1.0f;

    private float mTick = -1;

    public void BeginSpriteAnimation()
    {
        mTick = 0;
        gameObject.SetActive(true);
    }

    public void EndSpriteAnimation()
    {
        mTick = -1;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (mTick < 0)
        {
            return;
        }
        mTick += Time.deltaTime;
        if (mTick >= secondPerLoop)
        {
            EndSpriteAnimation();
        }
    }
}
