using System.Collections.Generic;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// The player's pet formations and the one in use, as the server's formation message gives
    /// them; the pets set in the one in use are its deputies.
    /// </summary>
    class FormationManager : Singleton<FormationManager>
    {
        List<PetFormation> mFormations = new List<PetFormation>();
        uint mOpenFormationId;

        public void Clear()
        {
            mFormations.Clear();
            mOpenFormationId = 0;
        }

        /// <summary>
        /// The formation in use, then the formations; raises GEFlushFormation.
        /// </summary>
        public void GetFormationInfo(ref BitMemStream impulse)
        {
            int count = 0;
            impulse.Serial(ref mOpenFormationId);
            impulse.Serial(ref count);
            mFormations.Clear();
            for (int i = 0; i < count; i++)
            {
                PetFormation formation = new PetFormation();
                formation.Serial(ref impulse);
                mFormations.Add(formation);
            }
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEFlushFormation);
        }

        public int GetOpenFormationId()
        {
            return (int)mOpenFormationId;
        }

        public int GetFormationTotal()
        {
            return mFormations.Count;
        }

        public PetFormation GetFormationByIndex(int index)
        {
            return index >= 0 && index < mFormations.Count ? mFormations[index] : null;
        }

        public PetFormation GetCurFormation()
        {
            return mFormations.Find(f => f.getFormationId() == mOpenFormationId);
        }

        public bool IsDeputyPet(ulong petId)
        {
            PetFormation formation = GetCurFormation();
            return petId != 0 && formation != null && formation.GetPetMemberList().Exists(m => m.PetId == petId);
        }

        public string GetPositionName(int position)
        {
            return T3StringManager.StringManagerParser.instance().GetStaticStringVal("positon_index_" + (position + 1));
        }
    }
}
