/*
 * Plays the reveal animation for summoned pets, reading the results from CallPetManager. For a
 * ten-perfect call, OnShow fills ten cards and deals them in turn: each card's TweenPosition
 * finish event shows that card's effect and star rating, then starts the next card. Any other call
 * type shows a single card after a 1.6 second countdown registered with CountDownManager. The back
 * button is hidden in OnShow and shown again after the tenth card or when the single card is
 * revealed, and clicking a card opens its item tooltip.
 */
using UnityEngine;
using FenteDex;

public class PetEffectShowPanel : GameUIPanelBase
{
    const int MAX_STAR_NUM = 5;
    const int CARD_NUM = 10;
    /// <summary>
    /// Root of the ten-card layout; CARD_PATH_ONE is the root of the single-card layout.
    /// </summary>
    const string CARD_PATH = "Anchor/Window/reward1/";
    const string CARD_PATH_ONE = "Anchor/Window/reward2/";
    public float BEGIN_TIME = 0.15f;

    /// <summary>
    /// References to one card's children; SetActive toggles only mCardRoot, which Awake sets only
    /// for the single card.
    /// </summary>
    private class CardElement
    {
        public GameObject mCardRoot;
        public UIGameItemEx2 mPetItem;
        public TweenPosition mTweenPosition;
        public GameObject mEffect;
        public ExUIRichLabel mStarLabel;

        public CardElement()
        {

        }

        public void SetActive(bool active)
        {
            if (mCardRoot == null)
            {
                return;
            }
            mCardRoot.SetActive(active);
        }
    }

    private CardElement[] mCardArray = new CardElement[CARD_NUM];

    /// <summary>
    /// Handle for the single-card countdown; it is non-null while a countdown is pending, and
    /// OnTimeUp acts only when it is set.
    /// </summary>
    private CountDownManager.CountDonwRegisterInfo registInfo;
    private CardElement mCardOne;
    private CardElement mScaleCard;
    /// <summary>
    /// Position of the card currently being dealt in the ten-card sequence.
    /// </summary>
    private int mDealAnimationIndex;
    private bool mCanRootTweenPositionBegin = false;
    public float CardShowTime = 0.1f;
    private float mTotalCardShowTime;
    private Vector3 mHidePosition;
    private Vector3 mShowPosition;
    private GameObject objReward1;
    private GameObject objReward2;
    private GameObject effectGet;
    private ExUIButton backButton;
    StringBuilderEx mSB = new StringBuilderEx();
    void Awake()
    {
        objReward1 = ObjectCommon.GetChild(gameObject, CARD_PATH);
        objReward2 = ObjectCommon.GetChild(gameObject, CARD_PATH_ONE);

        GameObject obj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        if (obj == null)
        {
            return;
        }
        backButton = ObjectCommon.GetChildExUIButton(obj, "b_back");
        if (backButton != null)
        {
            backButton.OnButtonClick = OnBackButtonClick;
        }
        // Card i binds to children under "Anchor/Window/reward1/card{i+1}": for i = 0, card1/it1
        // for the item, card1/effect, card1/rl1 for stars, and card1 itself for the tween.
        for (int i = 0; i < mCardArray.Length; i++)
        {
            CardElement element = new CardElement();

            mSB.Length = 0;
            mSB.AppendFormat("{0}card{1}/it1", CARD_PATH, i + 1);
            element.mPetItem = ObjectCommon.AddChildComponent<UIGameItemEx2>(gameObject, mSB.ToString());

            mSB.Length = 0;
            mSB.AppendFormat("{0}card{1}/effect", CARD_PATH, i + 1);
            element.mEffect = ObjectCommon.GetChild(gameObject, mSB.ToString());
            if (element.mEffect != null)
            {
                element.mEffect.SetActive(false);
            }

            mSB.Length = 0;
            mSB.AppendFormat("{0}card{1}/rl1", CARD_PATH, i + 1);
            element.mStarLabel = ObjectCommon.GetChildRichLabel(gameObject, mSB.ToString());
            if (element.mStarLabel != null)
            {
                element.mStarLabel.text = string.Empty;
            }

            mSB.Length = 0;
            mSB.AppendFormat("{0}card{1}", CARD_PATH, i + 1);
            element.mTweenPosition = ObjectCommon.GetChildComponent<TweenPosition>(gameObject, mSB.ToString());
            // The tween stays disabled until its turn, and its finish event drives the chain
            // through OnDealAnimationFinish.
            if (element.mTweenPosition != null)
            {
                element.mTweenPosition.enabled = false;
                EventDelegate.Add(element.mTweenPosition.onFinished, OnDealAnimationFinish);
            }

            mCardArray[i] = element;

        }
        mSB.Length = 0;
        mSB.AppendFormat("{0}/effect_get", CARD_PATH_ONE);
        effectGet = ObjectCommon.GetChild(gameObject, mSB.ToString());
        if (effectGet != null)
        {
            effectGet.SetActive(false);
        }
        // The single card is bound the same way under reward2/card1 but gets no finish handler;
        // the countdown times its reveal instead.
        mCardOne = new CardElement();
        mSB.Length = 0;
        mSB.AppendFormat("{0}card1", CARD_PATH_ONE);
        mCardOne.mCardRoot = ObjectCommon.GetChild(gameObject, mSB.ToString());

        mSB.Length = 0;
        mSB.AppendFormat("{0}card1/it1", CARD_PATH_ONE);
        mCardOne.mPetItem = ObjectCommon.AddChildComponent<UIGameItemEx2>(gameObject, mSB.ToString());

        mSB.Length = 0;
        mSB.AppendFormat("{0}card1/effect", CARD_PATH_ONE);
        mCardOne.mEffect = ObjectCommon.GetChild(gameObject, mSB.ToString());
        if (mCardOne.mEffect != null)
        {
            mCardOne.mEffect.SetActive(false);
        }

        mSB.Length = 0;
        mSB.AppendFormat("{0}card1/rl1", CARD_PATH_ONE);
        mCardOne.mStarLabel = ObjectCommon.GetChildRichLabel(gameObject, mSB.ToString());
        if (mCardOne.mStarLabel != null)
        {
            mCardOne.mStarLabel.text = string.Empty;
        }

        mSB.Length = 0;
        mSB.AppendFormat("{0}card1", CARD_PATH_ONE);
        mCardOne.mTweenPosition = ObjectCommon.GetChildComponent<TweenPosition>(gameObject, mSB.ToString());
        if (mCardOne.mTweenPosition != null)
        {
            mCardOne.mTweenPosition.enabled = false;
        }
    }

    /// <summary>
    /// Hides the back button so the player cannot leave until the reveal ends.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        if (backButton != null)
        {
            backButton.gameObject.SetActive(false);
        }
        OnBeginAnima();
    }

    /// <summary>
    /// Does nothing when the manager has no result list. The current call type chooses which layout
    /// is shown: the ten-card path gives card i the sheet for list entry i, and the single path
    /// uses entry 0.
    /// </summary>
    void OnBeginAnima()
    {
        uint[] PetItemList = FenteDex.CallPetManager.GetInstance().GetPetItemList();
        if (PetItemList == null)
            return;
        
        if (FenteDex.CallPetManager.GetInstance().GetCurCallType() == Common.TCallType.CallTenPerfect)
        {
            if (objReward1 != null)
            {
                objReward1.SetActive(true);
            }
            if (objReward2 != null)
            {
                objReward2.SetActive(false);
            }

            for (int i = 0, end = mCardArray.Length; i < end; ++i)
            {
                CardElement element = mCardArray[i];
                if (element == null)
                {
                    continue;
                }

                T3Sheets.ItemSheet itemSheet =
                    SheetManager.GetInstance().GetSheetByID(PetItemList[i]) as T3Sheets.ItemSheet;
                // Cards whose entry has no item sheet get no new sheet or click handler.
                if (itemSheet == null)
                {
                    continue;
                }

                element.mPetItem.SetSheet(itemSheet);
                element.mPetItem.SetOnClicked(OnItemClick);
            }

            StartDealAnimation();
        }
        else
        {
            if (objReward1 != null)
            {
                objReward1.SetActive(false);
            }
            if (objReward2 != null)
            {
                objReward2.SetActive(true);
            }
            T3Sheets.ItemSheet itemSheet =
                SheetManager.GetInstance().GetSheetByID(PetItemList[0]) as T3Sheets.ItemSheet;
            if (itemSheet != null && mCardOne != null)
            {
                // The card stays hidden with its stars cleared until OnTimeUp reveals it.
                mCardOne.SetActive(false);
                mCardOne.mStarLabel.text = string.Empty;
                mCardOne.mPetItem.SetSheet(itemSheet);
                mCardOne.mPetItem.SetOnClicked(OnItemClick);
            }
            StartDealAnimationOne();
        }
    }

    /// <summary>
    /// Builds the item's tooltip with the bag tooltip style and opens it at the enNB placement;
    /// null items or items without a sheet are ignored.
    /// </summary>
    void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
            return;

        T3Sheets.ItemSheet itemSheet = obj.GetSheet();
        if (itemSheet != null)
        {
            string toolTip = itemSheet.GetTooltip(UIItemBase.ItemToolTipCSS.GetInstance().GetBagTPCSS(), true);

            UIToolTipManagerEx.GetInstance().OpenToolTip(toolTip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    /// <summary>
    /// Runs when the 1.6 second countdown ends. It cancels and clears the handle, shows the single
    /// card, appends one star icon per star level, and shows the back button. Level 3 gives three
    /// star tags, and level 0 leaves the label empty.
    /// </summary>
    void OnTimeUp()
    {
        if (registInfo != null)
        {
            CountDownManager.GetInstance().CancleCountDown(ref registInfo);
            registInfo = null;
            if (mCardOne == null)
            {
                return;
            }
            mCardOne.SetActive(true);
            uint[] PetItemList = FenteDex.CallPetManager.GetInstance().GetPetItemList();
            if (PetItemList == null)
                return;

            T3Sheets.ItemSheet itemSheet =
                SheetManager.GetInstance().GetSheetByID(PetItemList[0]) as T3Sheets.ItemSheet;
            if (itemSheet != null)
            {
                int nStarLevel = itemSheet.mCallPetStarLevel;
                if (mCardOne.mStarLabel != null)
                {
                    if (nStarLevel == 0)
                    {
                        mCardOne.mStarLabel.text = string.Empty;
                    }
                    else
                    {
                        // Appends to the text that OnBeginAnima cleared before the countdown
                        // started.
                        for (int i = 0; i < nStarLevel; i++)
                        {
                            mCardOne.mStarLabel.text += "<I=1,20,20>#icon_ui_1:star_s3</I>";
                        }
                    }
                }

            }
            if (backButton != null)
            {
                backButton.gameObject.SetActive(true);
            }

        }

    }

    /// <summary>
    /// Closes the window named PPS_PetShow.
    /// </summary>
    void OnBackButtonClick()
    {
        GameUIManager.instance.ShowWindow("PPS_PetShow",false);
    }
    public override void OnClose()
    {

    }

    public override void OnRemove()
    {

    }

    /// <summary>
    /// Resets every card that has a tween: hides its item, root and effect, clears its stars, moves
    /// it back to the tween's from position and disables the tween, so a repeated show starts from
    /// the same state.
    /// </summary>
    void ReadyDealAnimation()
    {
        CardElement element = null;
        for (int i = 0, end = mCardArray.Length; i < end; ++i)
        {
            element = mCardArray[i];
            if (element != null && element.mTweenPosition != null)
            {
                element.mPetItem.gameObject.SetActive(false);
                element.mTweenPosition.gameObject.SetActive(false);
                element.mEffect.SetActive(false);
                element.mStarLabel.text = string.Empty;
                element.mTweenPosition.gameObject.transform.localPosition = element.mTweenPosition.from;
                element.mTweenPosition.enabled = false;
            }
        }
    }

    /// <summary>
    /// Shows the get effect and replaces any pending countdown so only one is active. It then
    /// registers a 1.6 second countdown in Unity time whose end calls OnTimeUp.
    /// </summary>
    void StartDealAnimationOne()
    {
        if (effectGet != null)
        {
            effectGet.SetActive(true);
        }
        if (registInfo != null)
        {
            CountDownManager.GetInstance().CancleCountDown(ref registInfo);
            registInfo = null;
        }
        registInfo = CountDownManager.GetInstance().RegisterCountDown(1.6f, null, OnTimeUp, CountDownManager.TimeChangeType.Second, 0.0f, CountDownManager.TimeType.UnityEngineTime);
    }
    /// <summary>
    /// Resets all cards, then starts card 0; the rest follow from OnDealAnimationFinish.
    /// </summary>
    void StartDealAnimation()
    {
        ReadyDealAnimation();
        mDealAnimationIndex = 0;
        StartDealAnimationByIndex(mDealAnimationIndex);
    }

    void StartDealAnimationByIndexOne()
    {
        if (mCardOne != null && mCardOne.mTweenPosition != null)
        {
            mCardOne.mPetItem.gameObject.SetActive(true);
            mCardOne.mTweenPosition.gameObject.SetActive(true);
            mCardOne.mTweenPosition.enabled = true;
            mCardOne.mTweenPosition.delay = 0.1f;
            TweenPosition.Begin(mCardOne.mTweenPosition.gameObject, 0.1f, mCardOne.mTweenPosition.to);
        }
    }
    /// <summary>
    /// Ignores indexes outside 0 to CARD_NUM - 1 and cards without a tween, which ends the chain
    /// after the last card. Otherwise it shows the card and enables its tween with a 0.1 second
    /// delay.
    /// </summary>
    void StartDealAnimationByIndex(int index)
    {
        if ((index < 0) || (index >= mCardArray.Length) || (mCardArray[index] == null) || (mCardArray[index].mTweenPosition == null))
            return;

        mCardArray[index].mPetItem.gameObject.SetActive(true);
        mCardArray[index].mTweenPosition.gameObject.SetActive(true);
        mCardArray[index].mTweenPosition.enabled = true;
        mCardArray[index].mTweenPosition.delay = 0.1f;
        mCardArray[index].mTweenPosition.gameObject.transform.localPosition = mCardArray[index].mTweenPosition.to;
    }

    /// <summary>
    /// Called by each ten-card tween on finish, and acts only for a ten-perfect call. Trace: after
    /// card 0 finishes, index 0 gets its effect, the index becomes 1 and card 1 starts. After card
    /// 9, OnCardPetEffect(9) shows the back button and the call for index 10 returns at once,
    /// leaving the index at 10.
    /// </summary>
    void OnDealAnimationFinish()
    {
        if (FenteDex.CallPetManager.GetInstance().GetCurCallType() == Common.TCallType.CallTenPerfect)
        {
            if (mDealAnimationIndex < CARD_NUM)
            {
                OnCardPetEffect(mDealAnimationIndex);
                mDealAnimationIndex++;
                StartDealAnimationByIndex(mDealAnimationIndex);
            }
        }        
    }

	/// <summary>
	/// Briefly shakes the camera on the y axis, shows the card's effect and writes its stars the
	/// same way OnTimeUp does. The last card, index CARD_NUM - 1, also brings back the back button.
	/// </summary>
	void OnCardPetEffect(int index)
	{
	    mScaleCard = mCardArray[index];
        if (mScaleCard.mPetItem.gameObject != null)
	    {
             iTween.ShakePosition(UICamera.currentCamera.gameObject, iTween.Hash("y", 0.02, "time", 0.05, "delay", 0));   
		     mCardArray[index].mEffect.SetActive(true);
             uint[] PetItemList = FenteDex.CallPetManager.GetInstance().GetPetItemList();
            if (PetItemList == null)
                return;

            T3Sheets.ItemSheet itemSheet =
                SheetManager.GetInstance().GetSheetByID(PetItemList[index]) as T3Sheets.ItemSheet;
            if (itemSheet != null)
            {
                int nStarLevel = itemSheet.mCallPetStarLevel;
                if (mCardArray[index].mStarLabel != null)
                {
                    if (nStarLevel == 0)
                    {
                        mCardArray[index].mStarLabel.text = string.Empty;
                    }
                    else
                    {
                        for (int i = 0; i < nStarLevel; i++)
                        {
                            mCardArray[index].mStarLabel.text += "<I=1,20,20>#icon_ui_1:star_s3</I>";
                        }
                    }
                }
                
            }
            if (index == CARD_NUM - 1)
	        {
                if (backButton != null)
                {
                    backButton.gameObject.SetActive(true);
                }
	        }
	    }
	}

}
