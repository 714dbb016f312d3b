/*
 * Mirrors character score values (base and original maximum) from the DB branches SCORES0, SCORES1
 * and so on under CHARACTER_INFO into ScoresInfo objects. ScoresManager.Init creates a Score for
 * each branch that exists. Each Score registers a ScoresDBObserver on its branch, so a DB update
 * calls Score.UpdateChanges, which rereads both leaves and passes the info to OnScoresChanged.
 * RegisterCallback assigns one listener to every score and sets RegisterIsReady. Reset clears that
 * flag along with the observers' delegates. ForceFlushAllScores pushes the current DB values to
 * the listener again.
 */
using System.Collections.Generic;
using ZenraLix;


namespace FenteDex {
	public class ScoresInfo{
		public Common.ScoresType type;
		public int Max;
		public int Base;
		public int OriginMax;
		public int Current;			//动态值,仅客户端运算 O(∩_∩)O~


		public void Reset(){
			// NB_SocresType marks the info as untyped, so a lookup by a real type skips it.
			type = Common.ScoresType.NB_SocresType;
			Max = 0;
			Base = 0;
			OriginMax = 0;
			Current = 0;
		}
	}

	public class ScoresDBObserver : IPropertyObserver{
		public ScoresDBObserver(){
		}
		
		public delegate void UpdateChanges();
		/// <summary>
		/// Holds a single delegate, which Score.Build assigns.
		/// </summary>
		public UpdateChanges OnUpdateChanges;
		
		public override void Clear(){
			OnUpdateChanges = null;
		}
		
		public void Reset(){
			OnUpdateChanges = null;
		}

		/// <summary>
		/// The node argument is ignored, so any change under the observed branch triggers a full
		/// reread.
		/// </summary>
		public override void Update(int node){
			if(OnUpdateChanges != null){
				OnUpdateChanges();
			}
		}
	}


	public class Score{
		public delegate void ScoresChanged(ScoresInfo scInfo);

		private ScoresInfo mScoresInfo;
		private ScoresDBObserver mScoresDBObserver;

		/// <summary>
		/// Leaf handles are fetched once in Build and read through GetValue32 on every update.
		/// </summary>
		private int mNodeBaseValue;
		private int mNodeOriginMaxValue;

		public ScoresChanged OnScoresChanged;

		public Score(){
			Init();
		}

		public void Init(){
			mScoresInfo = new ScoresInfo();
			mScoresDBObserver = new ScoresDBObserver();
			InitCommon();
		}

		public void Reset(){
			mScoresInfo.Reset();
			// Clearing the observer delegate stops DB updates from reaching UpdateChanges until
			// Build runs again. OnScoresChanged itself is kept.
			mScoresDBObserver.Reset();
			InitCommon();
		}

		private void InitCommon(){
		}

		public ScoresInfo GetScoresInfo(){ return mScoresInfo;}

		public void Build(int nodeBranch, Common.ScoresType t){
			DBRoot.GetInstance().AddBranchObserver(nodeBranch,mScoresDBObserver);
			mScoresDBObserver.OnUpdateChanges = UpdateChanges;

			mNodeBaseValue = DBRoot.GetInstance().GetLeaf(nodeBranch,":Base");
			mNodeOriginMaxValue = DBRoot.GetInstance().GetLeaf(nodeBranch,":OriginMax");

			// The type is set before UpdateChanges, which pushes the initial values to any
			// listener.
			mScoresInfo.type = t;
			UpdateChanges();
		}
		
		public void UpdateChanges(){ 
			mScoresInfo.OriginMax = DBRoot.GetInstance().GetValue32(mNodeOriginMaxValue);
			mScoresInfo.Base = DBRoot.GetInstance().GetValue32( mNodeBaseValue);
			// Every type (HP, MP, AP) copies into Current and Max.
			mScoresInfo.Current = mScoresInfo.Base;
			mScoresInfo.Max = mScoresInfo.OriginMax;
			if(OnScoresChanged != null){
				OnScoresChanged(mScoresInfo);
			}
		}
	}

	public class ScoresManager:Singleton<ScoresManager> {
		private List<Score> mScoresList;
		private bool mRegisterIsReady;
		public bool RegisterIsReady{
			get {return mRegisterIsReady;}
		}

		public static ScoresManager instance {
			get { return GetInstance(); }
		}

		public ScoresManager() {
			
		}

		/// <summary>
		/// Performs a linear search that returns the first score with a matching type. Returns null
		/// before Init, or when that type's branch was absent.
		/// </summary>
		public Score GetScore(Common.ScoresType type){
			if(mScoresList != null) {
				for (int i = 0; i < mScoresList.Count; ++i) {
					if (mScoresList[i].GetScoresInfo().type == type) {
						return mScoresList[i];
					}
				}
			}
			return null;
		}

		public ScoresInfo GetScoresInfo(Common.ScoresType type){
			if(mScoresList != null) {
				for (int i = 0; i < mScoresList.Count; ++i) {
					ScoresInfo info = mScoresList[i].GetScoresInfo();
					if (info.type == type) {
						return info;
					}
				}
			}
			return null;
		}

		public static string GetNameStr(Common.ScoresType tType) {
			string str = T3StringManager.StringManagerParser.instance().GetStaticStringVal(tType.ToString());
			return str;
		}

		public string GetValueStr(Common.ScoresType tType) {
			var Value = GetScoresInfo(tType);
			if (Value == null) {
				return string.Empty;
			}
			// Only Max is shown; for example, an OriginMax of 120 gives "120".
			string retStr = Value.Max.ToString();
			return retStr;
		}

		public void RegisterCallback(Score.ScoresChanged OnScoreChanged){
			if(mScoresList == null) {
				return;
			}
			else{
				for (int i = 0; i < mScoresList.Count; ++i) {
					var Score = mScoresList[i];
					if(Score == null)
						continue;
					// Replaces any earlier listener on the score. Null entries in the list are
					// skipped.
					Score.OnScoresChanged = OnScoreChanged;
				}
				mRegisterIsReady = true;
			}

		}

		public void ForceFlushAllScores()
		{
			if (mScoresList == null)
			{
				return;
			}
			for (int i = 0; i < mScoresList.Count; ++i)
			{
				var Score = mScoresList[i];
				if (Score == null)
					continue;
				// Rereads the score from the DB and invokes OnScoresChanged if a listener is set.
				Score.UpdateChanges();
			}
		}

		public void Init() {
			StringBuilderEx strBE = new StringBuilderEx(32);
			// The list is created before the branch check. If CHARACTER_INFO is absent, the list
			// stays empty, and RegisterCallback will still set RegisterIsReady.
			mScoresList = new List<Score>(); 
			int branch = DBRoot.GetInstance().GetServerDBBranch("CHARACTER_INFO"); 
			if (!DBRoot.CheckBranchNode(branch)) {
				return;
			}

			for(int index = 0; index < (int)Common.ScoresType.NB_SocresType; ++ index){
				strBE.Length = 0;
				strBE.AppendFormat("{0}{1}","SCORES",index.ToString());

				int childBranch = DBRoot.GetInstance().GetBranch(branch,strBE.ToString());
				if(DBRoot.CheckBranchNode(childBranch)){
					Score s = new Score();
					// Build pushes the initial values at once, but a new Score has no listener
					// yet, so nothing receives them here.
					s.Build(childBranch,(Common.ScoresType)index);
					mScoresList.Add(s);
				}

			}

			InitCommon();
		}

		public void Reset(){
			if (mScoresList != null) {
				for (int i=0 ; i < mScoresList.Count ; i++) {
					// Each score's type goes back to NB_SocresType, so GetScore finds nothing
					// until Init runs again.
					mScoresList[i].Reset();
				}
			}
			
			InitCommon();
		}

		private void InitCommon(){
			// Init and Reset clear this flag; only RegisterCallback sets it.
			mRegisterIsReady = false;
		}
	}
}
