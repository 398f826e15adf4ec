using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One announcement-category toggle. Init stores the category ID and label, and AddListener calls
/// its callback with that ID only when the toggle turns on.
/// </summary>
public class UICom_Launcher_AnnounceTog : UIBase
{
    public Text m_kText_TogggleName;

    public Toggle m_kToggle;

    private int categoryId;

    public void Init(int categoryId, string toggleName)
    {
        m_kText_TogggleName.text = toggleName;
        this.categoryId = categoryId;
    }

    public void AddListener(UnityAction<int> refresh)
    {
        m_kToggle.onValueChanged.AddListener(
            (value) =>
            {
                // Off transitions are ignored, so moving between toggles calls refresh once, for
                // the toggle that turned on.
                if (value)
                {
                    refresh(categoryId);
                }
            }
        );
    }

    /// <summary>
    /// Setting isOn fires onValueChanged, so Select(true) also calls any refresh added through
    /// AddListener.
    /// </summary>
    public void Select(bool isOn)
    {
        this.m_kToggle.isOn = isOn;
    }
}
