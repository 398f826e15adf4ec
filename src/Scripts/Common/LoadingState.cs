/// <summary>
/// 下载进度状态 (state of the progress shown)
/// </summary>
public enum LoadingState
{
    NONE,       //未开始
    LOADING,    //进行中
    FINISH,     //完成
    ERROR,      //出错
}
