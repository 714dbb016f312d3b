/*
 * A panel type derived from GameUIPanelBase whose constructor defers to the base and whose show,
 * close and remove hooks take no action.
 */
using Common;
using UnityEngine;
using FenteDex;

/// <summary>
/// ñÊó´ÓÀLþ╝ÜÌ£¿Í¢ÌÂ¿═Í░ÇÍÏúøñþ
/// </summary>
class TeamHeadPanel : GameUIPanelBase
{
    public TeamHeadPanel()
        : base()
    {

    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }

    public override void OnShow(object showParam = null)
    {
    }
}
