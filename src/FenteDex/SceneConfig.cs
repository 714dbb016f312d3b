/*
 * Data shapes for the scene UI config: each Scene pairs its scene ids with panels, and each panel
 * names child nodes to toggle.
 */
using System.Collections.Generic;

namespace FenteDex
{
	public class Scene
	{
		public List<SceneIdDesc> mSceneIdDescList = new List<SceneIdDesc>();
		public List<Panel> mPanelList = new List<Panel>();
	}
	public class SceneIdDesc
	{
		public string mSceneId;
		public string mSceneDesc;
	}
	public class Panel
	{
		public string mPanelName;
		public List<NodeObj> mNodeObjList = new List<NodeObj>();
	}
	public class NodeObj
	{
		public string mNodeObj;
	}
}
