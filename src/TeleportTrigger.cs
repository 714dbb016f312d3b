/*
 * Turns collider enter and exit on this trigger into GETeleportTrigger client events, which
 * TeleportTriggerManager handles. Only colliders on the "User" layer count; the event carries true
 * for enter or false for exit, followed by the attached entity when one is set.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Common;
using FenteDex;

public class TeleportTrigger : MonoBehaviour 
{
    /// <summary>
    /// Sent as the second event parameter; the handler reads its NPC type and sheet name to pick an
    /// action, and does nothing when it is absent.
    /// </summary>
    public SimpleEntity mSplEntity = null;
    /// <summary>
    /// 在碰撞器离开刚性物体触发
    /// </summary>
    /// <param name="argCollider"></param>
    void OnTriggerExit(Collider argCollider)
    {
        if (null == argCollider || null == argCollider.gameObject || argCollider.gameObject.layer != LayerMask.NameToLayer("User"))
        {
            return;
        }
        // A null event means nothing is sent and the contact is ignored.
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GETeleportTrigger);
        if (eve == null)
        {
            return;
        }

        eve.SetID(Common.GameEventID.GETeleportTrigger);
        eve.AddParameter(false);

        if (mSplEntity != null)
        {
            eve.AddParameter(mSplEntity);
        }
    }

    void OnTriggerEnter(Collider argCollider)
    {
        if (null == argCollider || null == argCollider.gameObject || argCollider.gameObject.layer != LayerMask.NameToLayer("User" ))
        {
            return;
        }
        ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GETeleportTrigger);
        if (eve == null)
        {
            return;
        }

        eve.SetID(Common.GameEventID.GETeleportTrigger);
        eve.AddParameter(true);

        if (mSplEntity != null)
        {
            eve.AddParameter(mSplEntity);
        }
    }
}
