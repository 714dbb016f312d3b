/*
 * Keeps a single avatar preview object for the user and shows it in the UI. The object comes in
 * one of four ways: directly, from a character entity, from entity slot 0, or from a PlayerEntity
 * built for the mall. Each one is kept across scene loads, moved to y = -2000 on the given layer,
 * turned to suit the camera sight and set to loop its stand animation. The Avatar's full material
 * is put into a shared one-sprite UI atlas, and dragging a sprite that has a collider spins the
 * object. The object is rebuilt only while "PEQ_Equip" or a registered panel is visible; otherwise
 * the rebuild waits as a pending flag. Hiding it starts a countdown, and when that ends the object
 * is released if it is still inactive.
 */
using UnityEngine;
using T3Sheets;


namespace FenteDex
{
    public class AvatarManager : Singleton<AvatarManager>
    {
        /// <summary>
        /// Created in OnInit and given each new preview object through Init, so it always describes
        /// the current mGameObj.
        /// </summary>
        Avatar mUserAvatar = null;
        GameObject mGameObj = null;
        /// <summary>
        /// True only when mGameObj was handed over as a clone. Reset, InitAvatar and OnTimeUp
        /// destroy it in that case; otherwise they only drop the reference, since the object
        /// belongs to an entity.
        /// </summary>
        bool mIsCloneObj = false;
        /// <summary>
        /// Set by RefreshAvatar when no watched panel is open, so that the next InitAvatar()
        /// rebuilds the object instead of reshowing the cached one.
        /// </summary>
        bool mIsRefresh = false;

        private UIAtlas         mUserAvatarAtlas = null;
        /// <summary>
        /// Holder object named "UserAvatar" that carries the atlas component.
        /// </summary>
        private GameObject      mUserAtlas = null;
        /// <summary>
        /// Stand clip started by SetObjectAnimation and replayed when the cached object is shown
        /// again; cleared when a cloned object is destroyed.
        /// </summary>
        private string          mCurPlayAnimName = string.Empty;
        /// <summary>
        /// True from press until release, so only a drag made while pressed rotates the preview.
        /// </summary>
        private bool            mCanRotate = false;
        /// <summary>
        /// Rotation taken right after RefreshObjRotate in InitAvatar; RevertDefault turns the
        /// object back to it.
        /// </summary>
        private Quaternion      mDefaultQuaternion = Quaternion.identity;
        /// <summary>
        /// Three slots of extra panel names; RegisterWindows fills them and WindowsIsOpen reads
        /// them.
        /// </summary>
        string[]                mUIName = null;
        private PlayerEntity    mPlayerEntity = null;
        /// <summary>
        /// Only y is ever written (-2000), so the preview sits far below the scene at x = 0 and z =
        /// 0.
        /// </summary>
        Vector3                 ObjPos = Vector3.zero;
        private UISlicedSprite  mAvatarSprite = null;
        /// <summary>
        /// Set while a mall avatar is being built; RefreshAvatar does nothing until ClearFlag or
        /// ClearCharacter resets it.
        /// </summary>
        private bool            mCreateAvatar = false;

        public AvatarManager()
        {
            OnInit();
        }

        public PlayerEntity GetmPlayerEntity()
        {
            return mPlayerEntity;
        }

        public Avatar userAvater
        {
            get { return mUserAvatar; }
        }

        public GameObject userCloneGameObject
        {
            get { return mGameObj; }
            set { mGameObj = value; }
        }

        /// <summary>
        /// Resets the avatar state: a new Avatar, empty panel slots, no clip and no pending
        /// refresh. mGameObj, the atlas and mPlayerEntity are left as they are.
        /// </summary>
        public void OnInit()
        {
            mIsRefresh = false;
            mUserAvatar = new Avatar();
            mUserAtlas = null;
            mIsCloneObj = false;
            mUIName = new string[3];
            mCurPlayAnimName = string.Empty;
            mDefaultQuaternion = Quaternion.identity;
        }

        /// <summary>
        /// Looks for a scene object named "UserAvatar" only while no atlas is cached. A new holder
        /// and atlas are created only when no such object exists, and the new atlas survives scene
        /// loads; callers check the result for null.
        /// </summary>
        private UIAtlas GetUserAvatarAtlas()
        {
            if (null == mUserAvatarAtlas)
            {
                mUserAtlas = GameObject.Find("UserAvatar");
                if (null == mUserAtlas)
                {
                    mUserAtlas = new GameObject();
                    mUserAtlas.name = "UserAvatar";
                    mUserAvatarAtlas = mUserAtlas.AddComponent<UIAtlas>();
                    GameObject.DontDestroyOnLoad(mUserAvatarAtlas);
                }
            }

            return mUserAvatarAtlas;
        }

        /// <summary>
        /// Makes sure addObj has a BoxCollider and a UIEventListener. The handlers are assigned
        /// rather than added, so calling this again replaces them instead of stacking duplicates.
        /// </summary>
        public void SetChildBoxCllider(GameObject addObj)
        {
            BoxCollider boxCollider = addObj.GetComponent<BoxCollider>();
            if (null == boxCollider)
            {
                boxCollider = addObj.AddComponent<BoxCollider>();
            }

            UIEventListener eventListener = boxCollider.gameObject.GetComponent<UIEventListener>();
            if (null == eventListener)
            {
                eventListener = boxCollider.gameObject.AddComponent<UIEventListener>();
            }

            eventListener.onPress = OnPress;
            eventListener.onDrag = OnDrag;
        }

        public void OnPress(GameObject go, bool pressed)
        {
            mCanRotate = pressed;
        }

        /// <summary>
        /// The horizontal drag distance is used as degrees of turn: delta.x = 10 rotates the object
        /// -10 degrees about its up axis.
        /// </summary>
        public void OnDrag(GameObject go, Vector2 delta)
        {
            if (mCanRotate && null != mGameObj)
            {
                mGameObj.transform.Rotate(Vector3.up, -delta.x);
            }
        }

        public void RevertDefault()
        {
            if (null != mGameObj)
            {
                mGameObj.transform.rotation = mDefaultQuaternion;
            }
        }

        /// <summary>
        /// Returns the shared atlas, which may be null, and returns null at once for a null sprite.
        /// When the atlas has no sprite named spriteName, its list is replaced with one 300x300
        /// "playerAvatar" entry with no padding. isDrag hooks the sprite up for rotation.
        /// </summary>
        public UIAtlas AddUserAvatarSprite(UISprite uiSprite, string spriteName, bool isDrag)
        {
            if (null == uiSprite)
            {
                Debug.LogError("uiSprite is null");
                return null;
            }

            GetUserAvatarAtlas();

            if (null != mUserAvatarAtlas)
            {
                if (null == mUserAvatarAtlas.GetSprite(spriteName))
                {
                    UISpriteData data = new UISpriteData();
                    data.name = "playerAvatar";
                    data.SetRect(0, 0, 300, 300);
                    data.paddingLeft = 0;
                    data.paddingRight = 0;
                    data.paddingBottom = 0;
                    data.paddingTop = 0;

                    // Clearing first leaves the atlas holding exactly one sprite.
                    mUserAvatarAtlas.spriteList.Clear();
                    mUserAvatarAtlas.spriteList.Add(data);
                }
            }

            if (isDrag)
            {
                SetChildBoxCllider(uiSprite.gameObject);
            }

            return mUserAvatarAtlas;
        }

        /// <summary>
        /// Points the sprite at the "playerAvatar" entry, which AddUserAvatarSprite creates. The
        /// atlas material comes from the singleton's Avatar.
        /// </summary>
        public void CreateUserAvatarPreview(UISprite uiSprite)
        {
            GetUserAvatarAtlas();

            if (null != uiSprite && null != mUserAvatarAtlas)
            {
                mUserAvatarAtlas.spriteMaterial = AvatarManager.GetInstance().userAvater.GetFullAvatar();

                uiSprite.atlas = mUserAvatarAtlas;
                uiSprite.spriteName = "playerAvatar";
            }
        }

        /// <summary>
        /// Destroys the object only if it is a clone, but always forgets it.
        /// </summary>
        public void Reset()
        {
            if (mIsCloneObj)
            {
                GameObject.Destroy(mGameObj);
            }
            mGameObj = null;
        }

        /// <summary>
        /// Any earlier cloned object is destroyed immediately, before the new object takes its
        /// place. A null obj returns false and leaves mGameObj null. After that come, in order:
        /// keep across loads, set the layer on all children, move to y = -2000, store the clone
        /// flag, Avatar.Init, rotate, save the default rotation, and detach the camera.
        /// </summary>
        public bool InitAvatar(GameObject obj, int layer, bool isClone = false)
        {
            if (null != mGameObj && mIsCloneObj)
            {
                GameObject.DestroyImmediate(mGameObj);
                mCurPlayAnimName = string.Empty;
            }

            mGameObj = obj;

            if (null == mGameObj)
            {
                return false;
            }

            GameObject.DontDestroyOnLoad(mGameObj);

            ObjectCommon.SetObjAllChildLayer(mGameObj, layer);

            ObjPos.y = -2000.0f;
            mGameObj.transform.position = ObjPos;

            mIsCloneObj = isClone;
            if (mUserAvatar != null)
            {
                mUserAvatar.Init(mGameObj, layer);
            }

            // The 90-degree offset gives a yaw of 135 for RightTop, 45 for LeftTop and 90
            // otherwise, and that becomes mDefaultQuaternion.
            RefreshObjRotate(mGameObj, 90.0f);
            mDefaultQuaternion = mGameObj.transform.rotation;

            if (null != mUserAvatar && null != mUserAvatar.AvatarCamera)
            {
                // With no parent, the avatar camera no longer follows any transform, including the
                // object turned by dragging.
                mUserAvatar.AvatarCamera.transform.parent = null;
            }

            return true;
        }

        /// <summary>
        /// Needs a character entity that has a live instance object. A clone comes from
        /// GetAvatarInstance and fails if that is null; otherwise the live instance itself is
        /// borrowed. The inner InitAvatar result is ignored, and the stand animation is then
        /// started on whatever mGameObj is.
        /// </summary>
        public bool InitAvatar(CharacterEntity entity, int layer, bool isClone)
        {
            if (null == entity || null == entity.GetInstance().InstanceObject || entity.IsCharacter() == false)
            {
                return false;
            }

            GameObject avatarObj = null;
            if (isClone)
            {
                avatarObj = entity.GetAvatarInstance();
                if (null == avatarObj)
                {
                    return false;
                }

                ObjectCommon.SetObjAllChildLayer(mGameObj, layer);
            }
            else
            {
                avatarObj = entity.GetInstance().InstanceObject;
            }

            InitAvatar(avatarObj, layer, isClone);
            SetObjectAnimation(entity);

            return true;
        }

        /// <summary>
        /// Fails with false when there is no object, no Animation component, no NORMAL-mode Stand
        /// entry in the sheet, or no clip of that name. On success the clip loops at the sheet
        /// speed and its name is recorded for replay.
        /// </summary>
        bool SetObjectAnimation(CharacterEntity entity)
        {
            //初始化动作
            AnimationState animationState = null;
            if (null == mGameObj || null == mGameObj.animation)
            {
                return false;
            }

            CharacterEntity charEntity = entity;

            if (null == charEntity)
            {
                return false;
            }

            CAnimationNameSheet animNameSheet = charEntity.GetAnimationNameSheet(
                    MBEHAV.EMode.NORMAL, Common.TAnimStateStateId.Stand);
            if (animNameSheet == null)
            {
                return false;
            }

            animationState = mGameObj.animation[animNameSheet.AnimaitonName];

            if (null == animationState)
            {
                return false;
            }

            animationState.speed = animNameSheet.AnimationSpeed;
            animationState.wrapMode = WrapMode.Loop;
            mGameObj.animation.Play(animNameSheet.AnimaitonName);
            mCurPlayAnimName = animNameSheet.AnimaitonName;

            return true;
        }

        /// <summary>
        /// The "as" cast gives null for an entity that is not a CharacterEntity, which returns
        /// false. The object is always cloned, and true is returned even if the inner setup fails.
        /// </summary>
        public bool InitAvatar(int slot, int layer)
        {
            CharacterEntity charEntity = Singleton<EntityManager>.GetInstance().GetEntity(slot) as CharacterEntity;

            if (null == charEntity)
            {
                return false;
            }

            InitAvatar(charEntity, layer, true);

            return true;
        }

        /// <summary>
        /// Does nothing unless a watched panel is open. With no object or a pending refresh, the
        /// object is rebuilt from slot 0 on the "User" layer and the flag is cleared; otherwise the
        /// stored clip is replayed and the cached object is reactivated.
        /// </summary>
        public bool InitAvatar()
        {
            if (!WindowsIsOpen())
            {
                return false;
            }
            
            if (null == mGameObj || mIsRefresh)
            {
                InitAvatar(0, LayerMask.NameToLayer("User"));
                mIsRefresh = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(mCurPlayAnimName))
                {
                    mGameObj.animation.Play(mCurPlayAnimName);
                }
                mGameObj.SetActive(true);
            }

            return true;
        }

        /// <summary>
        /// Skipped while a mall avatar is being built. When no watched panel is visible, the
        /// rebuild is deferred by setting mIsRefresh, which InitAvatar() honours later.
        /// </summary>
        public bool RefreshAvatar()
        {
            if (mCreateAvatar)
            {
                return false;
            }
            
            if (!WindowsIsOpen())
            {
                mIsRefresh = true;
                return false;
            }

            InitAvatar(0, LayerMask.NameToLayer("User"));
            return true;
        }

        /// <summary>
        /// "PEQ_Equip" always counts as open; empty slots in mUIName are skipped.
        /// </summary>
        private bool WindowsIsOpen()
        {
            if (GameUIManager.instance.IsPanelVisible("PEQ_Equip"))
            {
                return true;
            }

            for (int i = 0; i < mUIName.Length; ++i)
            {
                if (!string.IsNullOrEmpty(mUIName[i]) && GameUIManager.instance.IsPanelVisible(mUIName[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Remembers the first empty slot but scans the whole array for duplicates first. For
        /// example, ["A", null, "B"] plus "C" becomes ["A", "C", "B"], while adding "B" changes
        /// nothing. When all three slots are full, the name is dropped.
        /// </summary>
        public void RegisterWindows(string uiName) 
        {
            int pos = -1;
            for (int i = 0; i < mUIName.Length; ++i)
            {
                if (string.IsNullOrEmpty(mUIName[i])) 
                {
                    if (-1 == pos)
                    {
                        pos = i;
                    }
                    continue;
                }

                if (mUIName[i] == uiName) 
                {
                    return;
                }
            }

            if (-1 == pos)
            {
                return;
            }

            mUIName[pos] = uiName;
        }

        /// <summary>
        /// Hides the preview and restores its rotation, then registers a countdown of 60 with
        /// OnTimeUp as its completion handler.
        /// </summary>
        public void RemoveUserGameObject()
        {
            Singleton<CountDownManager>.GetInstance().RegisterCountDown(60.0f, OnTimeRemainingChanged, OnTimeUp,
                CountDownManager.TimeChangeType.Second,
                0,
                CountDownManager.TimeType.UnityEngineTime);

            ObjectCommon.SetObjActive(AvatarManager.GetInstance().userCloneGameObject, false);
            RevertDefault();
        }

        /// <summary>
        /// Same as RemoveUserGameObject, but the countdown length is 0.
        /// </summary>
        public void RemoveGameObject()
        {
            Singleton<CountDownManager>.GetInstance().RegisterCountDown(0.0f, OnTimeRemainingChanged, OnTimeUp,
                CountDownManager.TimeChangeType.Second,
                0,
                CountDownManager.TimeType.UnityEngineTime);

            ObjectCommon.SetObjActive(AvatarManager.GetInstance().userCloneGameObject, false);
            RevertDefault();
        }

        private void OnTimeRemainingChanged(float remainTime)
        {
        }

        /// <summary>
        /// Acts only if the object is still inactive, so a preview that InitAvatar() showed again
        /// in the meantime is kept. Only clones are destroyed.
        /// </summary>
        private void OnTimeUp()
        {
            if (null != mGameObj && false == mGameObj.activeInHierarchy)
            {
                if (mIsCloneObj)
                {
                    GameObject.DestroyImmediate(mGameObj);
                }

                mGameObj = null;
            }
        }
       
        /// <summary>
        /// Sets yaw from the camera sight and zeroes x and z: RightTop gives 45 + offAngle, LeftTop
        /// gives -45 + offAngle, and any other sight gives offAngle.
        /// </summary>
        public void RefreshObjRotate(GameObject characterObj, float offAngle) 
        {
            if (null == characterObj)
            {
                return;
            }

            SmoothCameraAdvanced.CameraSight cameraSight = SmoothCameraAdvanced.Instance.SightType;

            if (cameraSight == SmoothCameraAdvanced.CameraSight.RightTop)
            {
                characterObj.transform.localEulerAngles = new Vector3(
                    0.0f,     //x
                    45.0f + offAngle,    //y
                    0.0f);   //z
            }
            else if (cameraSight == SmoothCameraAdvanced.CameraSight.LeftTop)
            {
                characterObj.transform.localEulerAngles = new Vector3(
                    0.0f,     //x
                    (-45.0f) + offAngle,    //y
                    0.0f);   //z
            }
            else
            {
                characterObj.transform.localEulerAngles = new Vector3(
                    0.0f,     //x
                    offAngle,    //y
                    0.0f);   //z
            }
        }

        /// <summary>
        /// Tears down the mall entity and forgets its sprite, then clears the flag so RefreshAvatar
        /// works again.
        /// </summary>
        public void ClearCharacter()
        {
            if (mPlayerEntity != null)
            {
                mPlayerEntity.OnRemoveOldEntity();
                mPlayerEntity = null;
            }

            mAvatarSprite = null;

            ClearFlag();
        }

        public void ClearFlag()
        {
            mCreateAvatar = false;
        }

        /// <summary>
        /// Works only while "PMl_Mall" is visible and the sprite is not null. The flag is set
        /// before the selected character is checked, so it stays set even when no character is
        /// selected.
        /// </summary>
        public void CreateAvatar(UISlicedSprite avatarSprite)
        {
            if (!GameUIManager.instance.IsPanelVisible("PMl_Mall"))
            {
                return;
            }

            if (null == avatarSprite)
            {
                return;
            }

            mCreateAvatar = true;

            mAvatarSprite = avatarSprite;

            CharSummary charSummary = Singleton<GameClient>.GetInstance().GetSelectChar();
            if (null == charSummary)
            {
                return;
            }

            CreateNewmPlayerEntity(charSummary);
        }

        /// <summary>
        /// Reuses an existing PlayerEntity if there is one and builds it from the character sheet
        /// in NORMAL mode. OnPlayerSpawnComplete is registered before the three visual properties
        /// are applied. Nothing happens if the sheet lookup fails or the spawn is not a
        /// PlayerSpawn.
        /// </summary>
        private void CreateNewmPlayerEntity(CharSummary  characteSummary)
        {
            if (null == characteSummary)
            {
                return;
            }

            CharacterSheet characterSheet = Singleton<SheetManager>.GetInstance().GetSheetByID(characteSummary.SheetID) as CharacterSheet;
            if (null != characterSheet)
            {
                if (mPlayerEntity == null)
                {
                    mPlayerEntity = new PlayerEntity();
                }

                if (null != mGameObj)
                {
                    ObjectCommon.SetObjActive(mGameObj, true);
                }

                mPlayerEntity.LoadAllAnim = true;
                mPlayerEntity.BuildEntity(255, characterSheet);
                mPlayerEntity.SetMode(MBEHAV.EMode.NORMAL);
           
                PlayerSpawn playerSpawn = mPlayerEntity.EntitySpawn as PlayerSpawn;
                if (null == playerSpawn)
                {
                    return;
                }
                playerSpawn.RegisterLoadCompleteEvent(OnPlayerSpawnComplete);

                mPlayerEntity.UpdateVisualPropertyVpa(0, (long)characteSummary.VisualPropA.VProperty64, 0);
                mPlayerEntity.UpdateVisualPropertyVpb(0, (long)characteSummary.VisualPropB.VProperty64, 0);
                mPlayerEntity.UpdateVisualPropertyVpc(0, (long)characteSummary.VisualPropC.VProperty64, 0);
            }
        }

        /// <summary>
        /// Calls UpdateUserStatus first, which may unregister this handler and finish character
        /// creation. The instance is then passed with isClone false, so this class borrows the
        /// object and never destroys it. The preview sprite and the trade info are refreshed last.
        /// </summary>
        void OnPlayerSpawnComplete()
        {
            UpdateUserStatus();
            if (null == mPlayerEntity)
            {
                return;
            }
            CharacterEntity charEntity = mPlayerEntity;
            if (null == charEntity)
            {
                return;
            }
            charEntity.GetInstance().InstanceObject.layer = LayerMask.NameToLayer("User");

            InitAvatar(charEntity.GetInstance().InstanceObject, LayerMask.NameToLayer("User"), false);
            CreateUserAvatarPreview(mAvatarSprite);

            Singleton<SuperTradeManager>.GetInstance().RefreshHairInfo();
            Singleton<SuperTradeManager>.GetInstance().RefreshBodyInfo();
        }

        /// <summary>
        /// When the entity still has no instance object but its spawn is READY, this unregisters
        /// the completion handler and calls OnCharacterCreated.
        /// </summary>
        void UpdateUserStatus()
        {
            if (mPlayerEntity == null)
            {
                return;
            }

            if (mPlayerEntity != null)
            {
                if ((mPlayerEntity.GetInstance() == null) || (mPlayerEntity.GetInstance().InstanceObject == null))
                {
                    if (mPlayerEntity.EntitySpawn.Status == SpawnData.SpawnStatus.READY)
                    {
                        mPlayerEntity.EntitySpawn.UnRegisterLoadCompleteEvent(OnPlayerSpawnComplete);
                        mPlayerEntity.OnCharacterCreated();
                    }
                }
            }
        }
    }
}
