/// <summary>
/// 启动器运行阶段 (the launcher's stage)
/// </summary>
public enum enum_Launcher_StageType
{
    ST_PREPARE,                 //准备: 下载启动器配置, 自检
    ST_LAUNCHER_NEED_UPDATE,    //启动器需要更新
    ST_LAUNCHER_UPDATING,       //启动器更新中
    ST_LAUNCHER_WAIT_RESTART,   //启动器等待重启
    ST_GAME_NEED_INSTALL,       //游戏需要安装
    ST_GAME_INSTALLING,         //游戏安装中
    ST_GAME_NEED_UPDATE,        //游戏需要更新
    ST_GAME_UPDATING,           //游戏更新中
    ST_GAME_REPAIR,             //游戏修复
    ST_GAME_NORMAL,             //可以开始游戏
}
