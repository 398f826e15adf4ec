/// <summary>
/// 事件类型 (what a dialog event is about)
/// </summary>
public enum enum_EventType
{
    /// <summary>
    /// Values follow declaration order from 0, so inserting a member shifts every later value.
    /// </summary>
    ET_DEFAULT_ERROR,               //一般警告, text under ET_DEFAULT_ERROR
    ET_FATAL_ERROR,                 //致命错误, text under ET_FATAL_ERROR, confirm quits
    ET_DOWNLOAD_ERROR,              //游戏下载错误, text under "Error"
    ET_GAME_INSTALL_DIR_ERROR,      //安装路径不可写入
    ET_GAME_INSTALL_NO_SPACE,       //剩余空间不足, "Volume"/"FreeSpace"/"NeedSpace"
    ET_LAUNCHER_NEED_UPDATE,        //启动器需要更新
    ET_LAUNCHER_WAIT_FINISH_UPDATE, //启动器下载完成, 等待重启
    ET_GAME_NEED_UPDATE,            //游戏需要更新
    ET_QUIT_APP,                    //确认退出
    ET_DELETE_GAME,                 //确认删除游戏
}
