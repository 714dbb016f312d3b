using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// The user's own movement input: the joystick (made by Init, kept across scenes) and whether
    /// touching the ground moves instead. Each frame the joystick's deflection runs the user that
    /// way, seen from the camera; letting go stops the user.
    /// </summary>
    public class CustomManager : Singleton<CustomManager>
    {
        public CustomJoystickInput CustomJoystickInput;

        private bool mTouchMove;
        private bool mJoystickMoving;

        public void Init()
        {
            if (CustomJoystickInput == null)
            {
                GameObject obj = new GameObject("CustomJoystick");
                Object.DontDestroyOnLoad(obj);
                CustomJoystickInput = obj.AddComponent<CustomJoystickInput>();
            }
            CustomJoystickInput.ResetJoystickPos();
            mJoystickMoving = false;
            mTouchMove = Singleton<SysSetPlayerPrefsManager>.GetInstance().GetSysConfigBool(SysSetPlayerPrefsManager.T3PlayerTouchMoveKey);
        }

        /// <summary>Touching the ground moves instead of the joystick; kept in PlayerPrefs (T3.PLAYERTOUCHMOVE).</summary>
        public void SetTouchMove(bool touchMove)
        {
            mTouchMove = touchMove;
            Singleton<SysSetPlayerPrefsManager>.GetInstance().SetSysConfigBool(SysSetPlayerPrefsManager.T3PlayerTouchMoveKey, touchMove.ToString());
            if (CustomJoystickInput != null)
            {
                CustomJoystickInput.ResetJoystickPos();
            }
        }

        public void OnUpdate()
        {
            if (mTouchMove || CustomJoystickInput == null || CustomJoystickInput.easyJoystick == null)
            {
                return;
            }
            UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
            if (user == null)
            {
                return;
            }
            Vector2 axis = CustomJoystickInput.easyJoystick.JoystickAxis;
            if (axis.magnitude > 0.1f)
            {
                Vector3 forward = Camera.main != null ? Camera.main.transform.forward : Vector3.forward;
                forward.y = 0;
                forward = forward.normalized;
                Vector3 right = new Vector3(forward.z, 0, -forward.x);
                user.FaceToDirMove(forward * axis.y + right * axis.x);
                mJoystickMoving = true;
            }
            else if (mJoystickMoving)
            {
                mJoystickMoving = false;
                user.Stop();
                user.SendMoveStop();
            }
        }
    }
}
