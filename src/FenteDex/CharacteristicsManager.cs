/*
 * Builds one Characteristic for each child branch named CHARACTERISTICS0, CHARACTERISTICS1 and so
 * on under the server DB's CHARACTER_INFO branch, and lets a caller set one change callback on all
 * of them. Init must run before GetCharacteristic or RegisterCallback. While the list is null,
 * RegisterCallback does nothing.
 */
using System.Collections.Generic;
using ZenraLix;


namespace FenteDex {
	public class CharacteristicsManager : Singleton<CharacteristicsManager>{
		private List<Characteristic> mCharPhysicalCharacteristics;


		public CharacteristicsManager() {
			
		}

		public Characteristic GetCharacteristic(Common.CharacteristicsType type){
			// A type at or past NB_CharacteristicsType returns null instead of being used as a
			// list index.
			if (type >= Common.CharacteristicsType.NB_CharacteristicsType) {
				return null;
			}
			return mCharPhysicalCharacteristics[(int)type];
		}


		public void RegisterCallback(Characteristic.CharacteristicChanged OnCharacteristicsChanged){
			if(mCharPhysicalCharacteristics != null){
				foreach(Characteristic c in mCharPhysicalCharacteristics ){
					// Assignment replaces any earlier callback on each characteristic rather than
					// adding to it.
					c.OnCharacteristicChanged = OnCharacteristicsChanged;
				}
			}
		}

		public void Init(){
			int branch = DBRoot.GetInstance().GetServerDBBranch("CHARACTER_INFO"); 
			// When the CHARACTER_INFO branch is absent, the list stays unassigned.
			if (!DBRoot.CheckBranchNode(branch)) {
				return;
			}

			StringBuilderEx strBE = new StringBuilderEx(32);
			mCharPhysicalCharacteristics = new List<Characteristic>();
			for(int index = 0; index < (int)Common.CharacteristicsType.NB_CharacteristicsType; ++ index){
				// Setting Length to zero lets one builder be reused for every index; for index 2
				// it yields "CHARACTERISTICS2".
				strBE.Length = 0;
				strBE.AppendFormat("{0}{1}","CHARACTERISTICS",index.ToString());

				int childBranch = DBRoot.GetInstance().GetBranch(branch,strBE.ToString());
				if(DBRoot.CheckBranchNode(childBranch)){
					Characteristic c = new Characteristic();
					c.Build(childBranch,(Common.CharacteristicsType)index);
					mCharPhysicalCharacteristics.Add(c);
				}

			}
		}

		public void Reset(){

		}


	}

}
