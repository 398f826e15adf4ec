/*
 * Drives one tab's look from a three-value state: normal, selected or invalid. Each state change
 * sets m_eCurrentState first, then _changeStateColor recolors every listed Image and Text from
 * that state. After that the selected and unselected flag objects are toggled and, when
 * m_bSwitchUISortLayer is on, the Canvas sorting override is switched. The enum overload routes
 * normal and selected to the bool overload, which also calls the select animation hook;
 * SetTabSelect_Fast does the same work without it. Awake puts every tab into the normal state
 * before use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 页签（Tab）
/// </summary>
public class UI_Tab : MonoBehaviour
{
    /// <summary>
    /// UI_TabGroup compares this ID with the requested one to decide which tab is selected.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public ulong m_ullIdentifyID;
    [HideInInspector]
    [SerializeField]
    public List<ImageStateEntry> m_kImageStateList = new List<ImageStateEntry>();
    [HideInInspector]
    [SerializeField]
    public List<TextStateEntry> m_kTextStateList = new List<TextStateEntry>();
    [HideInInspector]
    [SerializeField]
    public Transform m_kTransform_SelectedFlag;
    [HideInInspector]
    [SerializeField]
    public Transform m_kTransform_UnSelectedFlag;
    public bool m_bPlayAnimation = true;
    public bool m_bSwitchUISortLayer;
    public Canvas m_kCanvas;
    /// <summary>
    /// Sorting order applied while the tab is selected, so a selected tab can draw above its
    /// neighbours.
    /// </summary>
    public int m_iSortLayer_Selected;

    protected UI_Helper.TabState m_eCurrentState = UI_Helper.TabState.TS_NORMAL;

    [System.Serializable]
    public class ImageStateEntry{
        public Image m_kTargetImage;
        /// <summary>
        /// Defaults for new entries: grey when normal, white when selected, black when invalid.
        /// </summary>
        public Color m_kNormalColor = Color.grey;
        public Color m_kHighLightColor = Color.white;
        public Color m_kInvalidColor = Color.black;
    }
    [System.Serializable]
    public class TextStateEntry
    {
        public Text m_kTargetText;
        public Color m_kNormalColor = Color.grey;
        public Color m_kHighLightColor = Color.white;
        public Color m_kInvalidColor = Color.black;
    }

    private void Awake()
    {
        SetTabSelect(UI_Helper.TabState.TS_NORMAL);
    }

    /// <summary>
    /// 该页签当前状态/// </summary>
    /// <returns>当前页签状态</returns>
    public UI_Helper.TabState TabState { get {
            return m_eCurrentState; } }

    /// <summary>
    /// 该页签当前状态/// </summary>
    /// <returns>当前页签状态。如果选中了返回true，否则返回false</returns>
    public bool GetTabSelect()
    {
        return m_eCurrentState == UI_Helper.TabState.TS_SELECT;
    }

    /// <summary>
    /// 设置该页签状态
    /// </summary>
    /// <param name="eState">设置的页签状态</param>
    public virtual void SetTabSelect(UI_Helper.TabState eState)
    {
        // The state must be set before recoloring because _changeStateColor reads m_eCurrentState.
        // For selected and normal, the bool overload then sets the state and recolors a second
        // time.
        m_eCurrentState = eState;
        _changeStateColor();
        if (eState == UI_Helper.TabState.TS_SELECT)
        {
            SetTabSelect(true);
        }
        else if(eState == UI_Helper.TabState.TS_NORMAL)
        {
            SetTabSelect(false);
        }
        else if (eState == UI_Helper.TabState.TS_INVALID)
        {
            // Invalid only hides the selected flag; the unselected flag and the Canvas sorting are
            // left as they were.
            if (null != m_kTransform_SelectedFlag)
            {
                UT_Helper.SetActive(m_kTransform_SelectedFlag.gameObject, false);
            }
        }
    }

    /// <summary>
    /// 设置该页签状态
    /// </summary>
    /// <param name="bSelect">是否选中</param>
    public virtual void SetTabSelect(bool bSelect)
    {
        m_eCurrentState = bSelect ? UI_Helper.TabState.TS_SELECT : UI_Helper.TabState.TS_NORMAL;
        _changeStateColor();
        if (bSelect)
        {
            if (null != m_kTransform_SelectedFlag)
            {
                UT_Helper.SetActive(m_kTransform_SelectedFlag.gameObject, true);
            }
            if (null != m_kTransform_UnSelectedFlag)
            {
                UT_Helper.SetActive(m_kTransform_UnSelectedFlag.gameObject, false);
            }
            _doSelectAnimation();
        }
        else
        {
            if (null != m_kTransform_SelectedFlag)
            {
                UT_Helper.SetActive(m_kTransform_SelectedFlag.gameObject, false);
            }
            if (null != m_kTransform_UnSelectedFlag)
            {
                UT_Helper.SetActive(m_kTransform_UnSelectedFlag.gameObject, true);
            }
        }

        // When selected, the Canvas overrides sorting with m_iSortLayer_Selected. When deselected,
        // the override is dropped so the Canvas sorts with its parent again.
        if (m_bSwitchUISortLayer && null!= m_kCanvas)
        {
            if (bSelect)
            {
                m_kCanvas.overrideSorting = true;
                m_kCanvas.sortingOrder = m_iSortLayer_Selected;
            }
            else
            {
                m_kCanvas.overrideSorting = false;
            }
        }
    }



    /// <summary>
    /// 设置该页签状态
    /// </summary>
    /// <param name="bSelect">是否选中</param>
    public virtual void SetTabSelect_Fast(bool bSelect)
    {
        // Same steps as SetTabSelect(bool), except that _doSelectAnimation is not called.
        m_eCurrentState = bSelect ? UI_Helper.TabState.TS_SELECT : UI_Helper.TabState.TS_NORMAL;
        _changeStateColor();
        if (bSelect)
        {
            if (null != m_kTransform_SelectedFlag)
            {
                UT_Helper.SetActive(m_kTransform_SelectedFlag.gameObject, true);
            }
            if (null != m_kTransform_UnSelectedFlag)
            {
                UT_Helper.SetActive(m_kTransform_UnSelectedFlag.gameObject, false);
            }
        }
        else
        {
            if (null != m_kTransform_SelectedFlag)
            {
                UT_Helper.SetActive(m_kTransform_SelectedFlag.gameObject, false);
            }
            if (null != m_kTransform_UnSelectedFlag)
            {
                UT_Helper.SetActive(m_kTransform_UnSelectedFlag.gameObject, true);
            }
        }
        if (m_bSwitchUISortLayer && null != m_kCanvas)
        {
            if (bSelect)
            {
                m_kCanvas.overrideSorting = true;
                m_kCanvas.sortingOrder = m_iSortLayer_Selected;
            }
            else
            {
                m_kCanvas.overrideSorting = false;
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first entry bound to kImage, or null if there is none. The
    /// entry returned is the list's own object, so changing its colors affects the next recolor.
    /// </summary>
    public ImageStateEntry GetImageStateEntry(Image kImage)
    {
        for (int i = 0; i < m_kImageStateList.Count; i++)
        {
            ImageStateEntry kEntry = m_kImageStateList[i];
            if (kEntry.m_kTargetImage == kImage)
            {
                return kEntry;
            }
        }
        return null;
    }

    public TextStateEntry GetTextStateEntry(Text kText)
    {
        for (int i = 0; i < m_kTextStateList.Count; i++)
        {
            TextStateEntry kEntry = m_kTextStateList[i];
            if (kEntry.m_kTargetText == kText)
            {
                return kEntry;
            }
        }
        return null;
    }

    /// <summary>
    /// Each entry takes its highlight color when selected, its invalid color when invalid, and its
    /// normal color otherwise. Entries with no target are skipped without stopping the loop.
    /// </summary>
    protected void _changeStateColor()
    {
        for (int i = 0; i < m_kImageStateList.Count; i++)
        {
            Color kTargetColor = m_kImageStateList[i].m_kNormalColor;
            if (m_eCurrentState == UI_Helper.TabState.TS_SELECT)
            {
                kTargetColor = m_kImageStateList[i].m_kHighLightColor;
            }
            else if (m_eCurrentState == UI_Helper.TabState.TS_INVALID)
            {
                kTargetColor = m_kImageStateList[i].m_kInvalidColor;
            }
            if (m_kImageStateList[i].m_kTargetImage != null)
            {
                m_kImageStateList[i].m_kTargetImage.color = kTargetColor;
            }
        }
        for (int i = 0; i < m_kTextStateList.Count; i++)
        {
            Color kTargetColor = m_kTextStateList[i].m_kNormalColor;
            if (m_eCurrentState == UI_Helper.TabState.TS_SELECT)
            {
                kTargetColor = m_kTextStateList[i].m_kHighLightColor;
            }
            else if (m_eCurrentState == UI_Helper.TabState.TS_INVALID)
            {
                kTargetColor = m_kTextStateList[i].m_kInvalidColor;
            }

            if (m_kTextStateList[i].m_kTargetText != null) {
                m_kTextStateList[i].m_kTargetText.color = kTargetColor;
            }
        }
    }

    /// <summary>
    /// Overridable hook reached only from SetTabSelect(bool) when selecting; the base version
    /// checks m_bPlayAnimation and whether the game is playing.
    /// </summary>
    protected virtual void _doSelectAnimation()
    {
        if (m_bPlayAnimation)
        {
            if (Application.isPlaying)
            {
            }
        }
    }
}
