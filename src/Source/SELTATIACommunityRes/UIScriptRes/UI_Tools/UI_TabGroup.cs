/*
 * Selects the child tab whose ID matches and deselects the rest, skipping invalid tabs;
 * GetComponentsInChildren finds active tabs only.
 */
using UnityEngine;

public class UI_TabGroup : MonoBehaviour
{
    public void SetTabSelect(ulong ullSelectedTabIdentifyID)
    {
        UI_Tab[] tabs = transform.GetComponentsInChildren<UI_Tab>();
        for (int i = 0; i< tabs.Length; i++)
        {
            UI_Tab kTab = tabs[i];
            if (kTab.TabState != UI_Helper.TabState.TS_INVALID)
            {
                bool bIsSelected = kTab.m_ullIdentifyID == ullSelectedTabIdentifyID;
                kTab.SetTabSelect(bIsSelected);
            }
        }
    }
}
