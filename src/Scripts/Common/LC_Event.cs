using System.Collections.Generic;

/// <summary>
/// 事件: 交给界面显示的对话框事件 (an event for the dialogs, with its named values)
/// </summary>
public class LC_Event
{
    public enum_EventType m_eEventType;
    public LC_VariableMap m_kVariableMap = new LC_VariableMap();
}

/// <summary>
/// 事件的变量表 (named values of an event)
/// </summary>
public class LC_VariableMap
{
    protected Dictionary<string, string> m_kStringMap = new Dictionary<string, string>();
    protected Dictionary<string, float> m_kFloatMap = new Dictionary<string, float>();

    public void SetString(string kKey, string kValue)
    {
        m_kStringMap[kKey] = kValue;
    }

    //未设置则返回 ""
    public string GetString(string kKey)
    {
        string kValue;
        return m_kStringMap.TryGetValue(kKey, out kValue) ? kValue : "";
    }

    public void SetFloat(string kKey, float fValue)
    {
        m_kFloatMap[kKey] = fValue;
    }

    //未设置则返回 0
    public float GetFloat(string kKey)
    {
        float fValue;
        m_kFloatMap.TryGetValue(kKey, out fValue);
        return fValue;
    }
}
