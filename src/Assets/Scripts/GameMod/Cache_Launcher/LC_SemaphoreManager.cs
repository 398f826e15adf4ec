/*
 * Holds the current version for each semaphore key in a lazily created singleton. MarkSemaphore
 * raises a key's version, InitSemaphoreVersion copies it onto an instance, and
 * CheckSemaphoreVersion compares an instance against it. Keys are matched by tag and IDs through
 * EqualityComparer, not by reference. A key that was never marked has no entry, so it initializes
 * to 0 and its checks report no change.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 信息量管理类
/// </summary>
public class LC_SemaphoreManager
{
    public enum SemaphoreTag : int
    {
        ST_NONE = 0,
        ST_LAUNCHER_STAGE_TYPE = 1,
        ST_LAUNCHER_STAGE_DETAIL = 2,
    };

    /// <summary>
    /// Because of the custom comparer, any instance with the same tag and IDs reaches the same
    /// entry.
    /// </summary>
    protected Dictionary<LC_Semaphore, int> m_kSemaphoreVersionMap = new Dictionary<LC_Semaphore, int>(new EqualityComparer());

    public class EqualityComparer : IEqualityComparer<LC_Semaphore>
    {
        public int GetHashCode(LC_Semaphore key)
        {
            // XORs the tag with the low 32 bits of each ID. For example, tag 1, ID1 2 and ID2 3
            // hash to 1^2^3 = 0. Keys with equal hashes are told apart by Equals.
            return (int)key.m_eSemaphoreTag ^ (int)key.m_ullSemaphoreID1 ^ (int)key.m_ullSemaphoreID2;
        }

        public bool Equals(LC_Semaphore v1, LC_Semaphore v2)
        {
            // Compares the full 64-bit IDs, unlike the hash.
            return (v1.m_eSemaphoreTag == v2.m_eSemaphoreTag) && (v1.m_ullSemaphoreID1 == v2.m_ullSemaphoreID1) && (v1.m_ullSemaphoreID2 == v2.m_ullSemaphoreID2);
        }
    };

    /******** singleton ********/
    private static LC_SemaphoreManager instance;
    public static LC_SemaphoreManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Created on first access; there is no other construction path.
                instance = new LC_SemaphoreManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 初始化信号量管理器
    /// </summary>
    public void Init()
    {
        // Drops all versions, so the next mark of any key starts again at 1. Instances are not
        // re-synced.
        this.m_kSemaphoreVersionMap.Clear();
    }

    /// <summary>
    /// 标记一个信号量
    /// </summary>
    /// <param name="kSemaphore"></param>
    public void MarkSemaphore(LC_Semaphore kSemaphore)
    {
        if (this.m_kSemaphoreVersionMap.ContainsKey(kSemaphore))
        {
            // The first mark stores 1, which differs from the 0 given to never-marked keys. A
            // semaphore created before that mark therefore detects it.
            this.m_kSemaphoreVersionMap[kSemaphore]++;
        }
        else
        {
            this.m_kSemaphoreVersionMap.Add(kSemaphore, 1);
        }
    }

    /// <summary>
    /// 初始化信号量的版本，将其绑定到信号量管理器初始版本
    /// </summary>
    /// <param name="kSemaphore"></param>
    public void InitSemaphoreVersion(LC_Semaphore kSemaphore)
    {
        if (this.m_kSemaphoreVersionMap.ContainsKey(kSemaphore))
        {
            kSemaphore.m_iVersion = this.m_kSemaphoreVersionMap[kSemaphore];
        }
        else
        {
            // With no entry yet, 0 stands for "never marked".
            kSemaphore.m_iVersion = 0;
        }
    }

    /// <summary>
    /// 检测信号量
    /// </summary>
    /// <param name="kSemaphore"></param>
    /// <returns></returns>
    public bool CheckSemaphoreVersion(LC_Semaphore kSemaphore, bool bUpdate)
    {
        if (!this.m_kSemaphoreVersionMap.ContainsKey(kSemaphore))
        {
            // An unmarked key never reports a change.
            return false;
        }

        int iVersion = this.m_kSemaphoreVersionMap[kSemaphore];
        if (iVersion != kSemaphore.m_iVersion)
        {
            if (bUpdate)
            {
                // For example, with map version 2 and instance version 0, this returns true and
                // sets the instance to 2. Further checks return false until the next mark.
                kSemaphore.m_iVersion = iVersion;
            }
            return true;
        }

        return false;
    }
}
