using UnityEngine;

/// <summary>
/// Static hooks through which InitSocket passes each received message body to the scene's handlers.
/// </summary>
public class InitDelegate : MonoBehaviour {
    public delegate void MsgDelegate(string str);
    /// <summary>
    /// 玩家登录自己
    /// </summary>
    public static MsgDelegate LoginDel;
    /// <summary>
    /// 其他玩家登录
    /// </summary>
    public static MsgDelegate OtherLoginDel;
    /// <summary>
    /// 玩家退出
    /// </summary>
    public static MsgDelegate PlayerOutDel;
    /// <summary>
    /// 创建帽子
    /// </summary>
    public static MsgDelegate CreateHatDel;
    /// <summary>
    /// 玩家跳
    /// </summary>
    public static MsgDelegate PlayerJumpDel;
    /// <summary>
    /// 玩家移动（位置）
    /// </summary>
    public static MsgDelegate PlayerMoveDel;
    /// <summary>
    /// 玩家信息
    /// </summary>
    public static MsgDelegate PlayerInfoDel;
    /// <summary>
    /// 游戏结束
    /// </summary>
    public static MsgDelegate FinishDel;
    // Use this for initialization
    void Start() {
    }
}
