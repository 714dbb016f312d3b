/*
 * Watches the welcome-phrase leaf of the server context-menu branch in DBRoot and queues
 * GEUINpcFillQuest whenever the leaf notifies a change. Init runs Clear and then Load, so the
 * shared observer is removed before it is added again.
 */
using ZenraLix;

namespace FenteDex
{
	class MenuManager : Singleton<MenuManager>
	{
		private int mMenuBranch;
		private int mWelcomeLeaf;
		private ZenraLix.IPropertyObserver mFuncObserver = new NPCFunctionDBObserver();

		public void Init()
		{
			Clear();
			Load();
		}

		public void Clear()
		{
			mMenuBranch =  RSingleton<DBRoot>.GetInstance().GetServerDBBranch("TARGET:CONTEXT_MENU");
			mWelcomeLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(mMenuBranch, ":WELCOME_PHRASE");
			RSingleton<DBRoot>.GetInstance().RemoveObserver(mWelcomeLeaf, mFuncObserver);
		}

		private void Load()
		{
			mMenuBranch = RSingleton<DBRoot>.GetInstance().GetServerDBBranch("TARGET:CONTEXT_MENU");
			mWelcomeLeaf = RSingleton<DBRoot>.GetInstance().GetLeaf(mMenuBranch, ":WELCOME_PHRASE");
			RSingleton<DBRoot>.GetInstance().AddLeafObserver(mWelcomeLeaf, mFuncObserver);
		}

		/// <summary>
		/// Reads the leaf's 32-bit value and casts it to unsigned; it relies on Init having
		/// resolved mWelcomeLeaf.
		/// </summary>
		public uint GetWelcomeId()              
		{
			return (uint)RSingleton<DBRoot>.GetInstance().GetValue32(mWelcomeLeaf);
		}        
	}

	public class NPCFunctionDBObserver : ZenraLix.IPropertyObserver
	{
		/// <summary>
		/// The changed node is ignored, and every update queues the same event.
		/// </summary>
		public override void Update(int node)
		{
			UpdateData();
		}

		private void UpdateData()
		{     
			RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEUINpcFillQuest);
		}
	}
}
