/*
 * Groups semaphores so several keys can be checked as one. Check asks the manager about each
 * semaphore in insertion order and returns true at the first one whose version changed. It calls
 * the manager directly, so locks set on individual semaphores have no effect here.
 */
using System.Collections.Generic;

/// <summary>
/// 信息量使用规则：在绘制UI等处，活得指定信息量的版本，之后在用户触发操作的地方，标记相关信息量；等待UI绘制的地方检测下一帧是否检测的信息量更新，若有则进行重绘
/// 信息量组，用于跟随需要检查的根节点，且可能需要多个信息量联合检查时使用
/// </summary>
public class LC_SemaphoreGroup
{
    /// <summary>
    /// No duplicate check is made, so the same semaphore can be added more than once.
    /// </summary>
    protected List<LC_Semaphore> m_kSemaphoreList = new List<LC_Semaphore>();

    /// <summary>
    /// 清除所有信息量,以便复用
    /// </summary>
    public void ReUse()
    {
        // Only the list is emptied; the versions held by the manager are unchanged.
        this.m_kSemaphoreList.Clear();
    }

    /// <summary>
    /// 添加一个信号量
    /// </summary>
    /// <param name="kSemaphore"></param>
    public void AddSemaphore(LC_Semaphore kSemaphore)
    {
        this.m_kSemaphoreList.Add(kSemaphore);
    }

    /// <summary>
    /// 初始化所有信息量的版本
    /// </summary>
    public void InitAllSemaphore()
    {
        LC_SemaphoreManager kTargetMgr = LC_SemaphoreManager.Instance;

        foreach (LC_Semaphore kSemaphore in this.m_kSemaphoreList)
        {
            // Re-syncs each semaphore to the manager's current version, discarding any change not
            // yet checked.
            kTargetMgr.InitSemaphoreVersion(kSemaphore);
        }
    }

    /// <summary>
    /// 检测是否有信息量发生版本更新
    /// </summary>
    /// <returns></returns>
    public bool Check(bool bUpdateVersion = true)
    {
        LC_SemaphoreManager kTargetMgr = LC_SemaphoreManager.Instance;

        foreach (LC_Semaphore kSemaphore in this.m_kSemaphoreList)
        {
            // Checking stops at the first change, so later semaphores keep their old version. A
            // second change in the group is reported by the next Check.
            if (kTargetMgr.CheckSemaphoreVersion(kSemaphore, bUpdateVersion))
            {
                return true;
            }
        }

        return false;
    }
}
