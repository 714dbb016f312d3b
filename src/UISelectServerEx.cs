/*
 * Builds the server-selection window from ServiceManager's shard groups by copying hidden template
 * objects: one tab per group, labelled with its shown id range, and one entry per server of the
 * chosen list. OnShow rebuilds the tabs and opens the active server's group, or the recommended
 * list when the active server belongs to no group. The recommended tab and each group tab refill
 * the server list. Choosing a server or closing hides this window and shows the login window, and
 * a choice also raises GEChangeSelectedServer with the server's virtual id.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using Common;

/// <summary>
/// The server list (PZo_Zone): a tab of the recommended servers and a tab a group of servers,
/// the servers of the chosen tab (a mark where the account has a character); a server clicked
/// becomes the active one and the login window shows again.
/// </summary>
public class UISelectServerEx : GameUIPanelBase
{
    GameObject mTabTemplate;
    GameObject mSrvTemplate;
    List<GameObject> mTabs = new List<GameObject>();
    List<GameObject> mSrvs = new List<GameObject>();

    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        GameObject obj = ObjectCommon.GetChild(window, "tabs/recommend", false);
        if (obj != null)
        {
            obj.AddComponent<UIEventListener>().onClick = OnRecommendClick;
        }
        mTabTemplate = ObjectCommon.GetChild(window, "tabs/tab", false);
        // The templates are hidden so that only their copies show; AddItem switches each copy on.
        ObjectCommon.SetObjActive(mTabTemplate, false);
        mSrvTemplate = ObjectCommon.GetChild(window, "servers/srv", false);
        ObjectCommon.SetObjActive(mSrvTemplate, false);
        obj = ObjectCommon.GetChild(window, "b_close", false);
        if (obj != null)
        {
            obj.AddComponent<UIEventListener>().onClick = OnCloseClick;
        }
    }

    public override void OnShow(object showParam = null)
    {
        ServiceManager service = ServiceManager.GetInstance();
        service.BuildShardGroupList();
        ServiceManager.ShardGroupList groups = service.shardGroupList;
        // The old tab copies are destroyed before the rebuild, so showing the window again does
        // not pile up tabs.
        Clear(mTabs);
        if (groups == null || mTabTemplate == null)
        {
            return;
        }
        ServiceManager.ShardGroupInfo active = groups.GetShardGroupInfoByVirtualID(service.ActiveServerID);
        for (int i = 0; i < groups.mGroupList.Count; i++)
        {
            ServiceManager.ShardGroupInfo group = groups.mGroupList[i];
            // For example, a group with ShowStartId 1 and ShowEndId 10 gets the label "1-10".
            GameObject tab = AddItem(mTabTemplate, mTabs, string.Format("{0}-{1}", group.ShowStartId, group.ShowEndId));
            // The lambda captures the group variable declared inside the loop body, so each tab
            // opens its own group rather than the last one.
            tab.AddComponent<UIEventListener>().onClick = delegate(GameObject go) { ShowServers(group.mShardList); };
        }
        ShowServers(active != null ? active.mShardList : groups.mCommendShardList);
    }

    void OnRecommendClick(GameObject go)
    {
        ServiceManager.ShardGroupList groups = ServiceManager.GetInstance().shardGroupList;
        if (groups != null)
        {
            ShowServers(groups.mCommendShardList);
        }
    }

    void ShowServers(List<ServiceManager.ShardInfo> shards)
    {
        Clear(mSrvs);
        if (mSrvTemplate == null)
        {
            return;
        }
        for (int i = 0; i < shards.Count; i++)
        {
            ServiceManager.ShardInfo shard = shards[i];
            GameObject srv = AddItem(mSrvTemplate, mSrvs, shard.srd_name);
            // The character mark uses the gateway id when it is above 0 and the virtual id
            // otherwise. The click always sends the virtual id.
            int gateway = shard.gw_id > 0 ? shard.gw_id : shard.virtual_id;
            ObjectCommon.SetObjActive(ObjectCommon.GetChild(srv, "char", false), ServiceManager.GetInstance().IsHaveChar(gateway));
            srv.AddComponent<UIEventListener>().onClick = delegate(GameObject go) { OnServerClick(shard.virtual_id); };
        }
    }

    GameObject AddItem(GameObject template, List<GameObject> items, string text)
    {
        // Copies are placed under the template's parent, so they lay out beside it; the template
        // therefore needs a parent.
        GameObject item = NGUITools.AddChild(template.transform.parent.gameObject, template);
        item.SetActive(true);
        UILabel label = ObjectCommon.GetChildUILabel(item, "l1");
        if (label != null)
        {
            label.text = text;
        }
        items.Add(item);
        return item;
    }

    void Clear(List<GameObject> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old objects remain
            // until then, but the list is emptied at once.
            Destroy(items[i]);
        }
        items.Clear();
    }

    void OnServerClick(int serverId)
    {
        GameUIManager.instance.ShowWindow("PZo_Zone", false);
        GameUIManager.instance.ShowWindow("PLo_Login", true);
        ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEChangeSelectedServer);
        if (e != null)
        {
            e.AddParameter(serverId);
        }
    }

    void OnCloseClick(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PZo_Zone", false);
        GameUIManager.instance.ShowWindow("PLo_Login", true);
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        // Only drops the references; the copies themselves are not destroyed here.
        mTabs.Clear();
        mSrvs.Clear();
    }
}
