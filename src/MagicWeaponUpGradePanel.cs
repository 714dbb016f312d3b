/*
 * Defines a panel deriving from GameUIPanelBase whose constructor and show, remove and close
 * overrides do nothing.
 */
using FenteDex;
using T3Sheets;
using UnityEngine;

class MagicWeaponUpGradePanel : GameUIPanelBase
{
    public MagicWeaponUpGradePanel()
    {
    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnRemove()
    {
    }

    public override void OnClose()
    {
    }
}
