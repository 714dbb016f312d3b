/*
 * A panel type derived from GameUIPanelBase; its constructor calls the base and its show, close
 * and remove overrides do nothing.
 */
using Common;
using UnityEngine;
using FenteDex;

/// <summary>
/// Í¤ÌûˇøÐ────
/// </summary>
class TeamMenuPanel : GameUIPanelBase
{
    public TeamMenuPanel()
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
