namespace MoonCommonLib
{
    /// <summary>
    /// 网络请求结果
    /// </summary>
    public enum NET_ERROR
    {
        SUCCESS,
        FAILED,
    }
}
