/*
 * Reads the mask config XML and collects the Name attribute of every Panel element into PanelName
 * objects. The list goes to GameUIManager only when an instance exists.
 */
using System.Collections.Generic;
using System.Xml;

/*
 * 遮罩配置（mask_conf.xml）：<MaskConfig><Panel Name="窗口名"/></MaskConfig>，
 * 列出的窗口（增益窗口）打开时显示主遮罩，交给GameUIManager。
 */
public class MaskManager
{
	public void LoadMaskConfig(string xml)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		List<PanelName> panels = new List<PanelName>();
		foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Panel"))
		{
			PanelName panel = new PanelName();
			panel.mName = e.GetAttribute("Name");
			panels.Add(panel);
		}
		if (GameUIManager.instance != null)
		{
			GameUIManager.instance.SetSpringMaskWindow(panels);
		}
	}
}
