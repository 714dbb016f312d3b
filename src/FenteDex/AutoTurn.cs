/*
 * Rotates mControlObject around its Y axis for as long as the attached widget is held down, using
 * the OnPress message to start and stop. SetTransform must be called first to cache the transform;
 * until then nothing turns.
 */
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// 右滑动屏幕自动转屏
    /// </summary>
    public class AutoTurn : MonoBehaviour
    {
        #region 成员变量

        public float speed;
        public GameObject mControlObject;       // 控制转屏的物体；EX：在 3DPanel下，通常为Common/Model3D
        private bool mAutoTurn = false;
        Transform mTrans;

        #endregion

        #region 接口函数

        /// <summary>
        /// 获取初始Transform
        /// </summary>
        public void SetTransform()
        {
            if (mControlObject != null)
            {
                mTrans = mControlObject.transform;
            }
        }

        #endregion


        #region 系统函数

        void Start()
        {
        }

        void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                mAutoTurn = true;
            }
            else
            {
                mAutoTurn = false;
            }
        }

        void Update()
        {
            if (mAutoTurn && mTrans != null)
            {
                // Multiplying on the left turns the object about its parent-space Y axis at speed
                // degrees per second; a speed of 90 gives a quarter turn per second held.
                mTrans.localRotation = Quaternion.Euler(0f, speed * Time.deltaTime, 0f) * mTrans.localRotation;
            }
        }

        #endregion
    }
}
