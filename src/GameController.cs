using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 游戏时间控制
/// </summary>
public class GameController : MonoBehaviour {
    /// <summary>
    /// Seconds accumulated since the last countdown tick; reset to 0 on each tick, so any overshoot
    /// past 1 second is dropped.
    /// </summary>
    private float total = 0.0f;
    public Text time;
    /// <summary>
    /// 游戏时间为5分钟
    /// </summary>
    private int s = 5 * 60;
    // Use this for initialization
    void Start()
    {
        // 每局开始时加入四个模拟玩家，id 2 到 5
        for (int id = 2; id <= 5; id++)
        {
            GameObject.Find("playerRoom").GetComponent<OtherPlayerEnter>().OtherLoginSuccessSim(Global.NameTable[Random.Range(0, Global.NameTable.Length)], id);
        }
    }
    // Update is called once per frame
    void Update()
    {
        total += Time.deltaTime;
        // The countdown moves one whole second at a time, so the clock can only run slow, never
        // fast. It stops at 00:00.
        if (total >= 1 && s > 0)
        {
            total = 0;
            s--;
            // For example, s = 299 shows "04:59".
            time.text = string.Format("剩余时间 {0:d2}:{1:d2}", (s / 60), (s % 60));
            // The tick that reaches 0 ends the round; the end-of-game steps run once.
            if (s <= 0 )
            {
                // 游戏结束
                GameObject.Find("Canvas").GetComponent<GameUI>().FinishMsg(string.Empty);
                // 清除所有玩家
                GameObject.Find("playerRoom").GetComponent<OtherPlayerEnter>().ClearOtherPlayer();
                // 清除所有帽子
                GameObject.Find("HatController").GetComponent<HatController>().ClearAllHat();
            }
        }
    }
    /// <summary>
    /// 重置
    /// </summary>
    public void ResetTime()
    {
        // Must match the starting value of s above: 5 minutes in seconds.
        s = 5 * 60;
    }
}
