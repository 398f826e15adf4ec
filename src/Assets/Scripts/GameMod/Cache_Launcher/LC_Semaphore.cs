/*
 * Each semaphore pairs a key (tag plus two IDs) with the version it last saw, while
 * LC_SemaphoreManager holds the current version for each key. The constructors set the key and
 * then call Init, which copies the manager's current version. After that, Check returns true once
 * for each time MarkSemaphore has raised that key's version. Lock makes Check return false for a
 * given number of seconds of real time, without updating the version.
 */
using UnityEngine;

/// <summary>
/// 信号量，通过信号量来协调各部分的执行顺序
/// 在有查询操作的地方，先Check一遍，如果版本更新，执行下面逻辑
/// 这样的使用方式，主要解决的是多分支判断，且最后状态相同时，避免每一帧重复执行状态设置
/// </summary>
public class LC_Semaphore
{
    //信号量类型
    public LC_SemaphoreManager.SemaphoreTag m_eSemaphoreTag;
    /// <summary>
    /// The tag and both IDs together are the key the manager compares by value, so separate
    /// instances with equal fields share one version entry.
    /// </summary>
    public ulong m_ullSemaphoreID1;
    public ulong m_ullSemaphoreID2;

    //信息量版本
    public int m_iVersion;

    //是否锁定该版本
    protected bool m_bLock;
    /// <summary>
    /// Lock window, measured against Time.realtimeSinceStartup; the lock expires once real time
    /// passes start plus valid time.
    /// </summary>
    protected float m_fLockStartTime;
    protected float m_fLockValidTime;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="eTag"></param>
    /// <param name="ID1"></param>
    /// <param name="ID2"></param>
    public LC_Semaphore(LC_SemaphoreManager.SemaphoreTag eTag, int ID1 = 0, int ID2 = 0)
    {
        m_eSemaphoreTag = eTag;
        // The int IDs are cast unchecked, so -1 is stored as ulong.MaxValue and matches a
        // semaphore built with that ulong ID.
        m_ullSemaphoreID1 = (ulong)ID1;
        m_ullSemaphoreID2 = (ulong)ID2;
        m_iVersion = 0;
        m_bLock = false;
        m_fLockStartTime = 0.0f;
        m_fLockValidTime = 0.0f;

        // Init must run after the key fields are set, because the manager finds the version entry
        // by those fields.
        Init();
    }

    public LC_Semaphore(LC_SemaphoreManager.SemaphoreTag eTag, ulong ID1, ulong ID2)
    {
        m_eSemaphoreTag = eTag;
        m_ullSemaphoreID1 = ID1;
        m_ullSemaphoreID2 = ID2;
        m_iVersion = 0;
        m_bLock = false;
        m_fLockStartTime = 0.0f;
        m_fLockValidTime = 0.0f;

        Init();
    }

    /// <summary>
    /// 初始化，将版本与信号量关联
    /// </summary>
    public void Init()
    {
        LC_SemaphoreManager.Instance.InitSemaphoreVersion(this);
    }

    /// <summary>
    /// 检测信号量
    /// </summary>
    /// <returns></returns>
    public bool Check(bool bUpdateVersion = true)
    {
        // An expired lock is cleared here first. For example, Lock(2) at real time 10 keeps Check
        // returning false until real time passes 12.
        if (m_bLock && Time.realtimeSinceStartup > (m_fLockStartTime + m_fLockValidTime))
        {
            UnLock();
        }

        if (m_bLock)
        {
            // While the lock holds, m_iVersion is not updated, so a mark made during the lock is
            // still reported by the first Check after it ends.
            return false;
        }

        // Passing false only peeks, leaving the change pending so the next Check reports it again.
        return LC_SemaphoreManager.Instance.CheckSemaphoreVersion(this, bUpdateVersion);
    }

    /// <summary>
    /// 锁定信号版本
    /// </summary>
    /// <param name="fLockValidTime"></param>
    public void Lock(float fLockValidTime)
    {
        m_bLock = true;
        // Calling Lock again restarts the window from now with the new length.
        m_fLockStartTime = Time.realtimeSinceStartup;
        m_fLockValidTime = fLockValidTime;
    }

    /// <summary>
    /// 解锁当前信号版本
    /// </summary>
    public void UnLock()
    {
        m_bLock = false;
        m_fLockStartTime = 0.0f;
        m_fLockValidTime = 0.0f;
    }
}
