using UnityEngine;

public class LC_LauncherStageBase : MonoBehaviour {
    public enum StageResult
    {
        SR_NONE,
        SR_SUCCESS,
        SR_ERROR,
    }

    protected StageResult m_eStageResult;
    protected Coroutine m_kCoroutine;       //Start 启动的协程, Stop 停止它
    public StageResult Result { get { return m_eStageResult; } }

    public virtual void Start()
    {
        m_eStageResult = StageResult.SR_NONE;
    }

    public virtual void Stop()
    {
        m_eStageResult = StageResult.SR_NONE;
    }

}
