/*
 * Panel whose lifecycle overrides are all empty, so showing, closing or removing it changes
 * nothing.
 */
using UnityEngine;
using System;

internal class UIRecordPanel : GameUIPanelBase
{
    void Awake()
    {
    }

    public override void OnShow(System.Object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }
}
