using System.Collections.Generic;

/// <summary>
/// 推包工具界面 (the publishing tool's UI root)
/// </summary>
public class UISys_PCPublisher : UIBase
{
    protected List<LC_Event> m_kEventList = new List<LC_Event>();

    //事件排队
    public void PushEvent(LC_Event kEvent)
    {
        m_kEventList.Add(kEvent);
    }
}
