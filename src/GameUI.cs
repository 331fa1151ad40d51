/*
 * Runs the in-game controls and the scoreboard from the shared Global.AllPlayerData. JumpClick and
 * CaskClick act on the local player object, and Update re-arms the jump once a second and
 * refreshes the leaderboard rows on a frame counter. FinishMsg is bound to InitDelegate.FinishDel
 * in Start and is also called by GameController when the clock runs out. It shows the top
 * greenHatNum player and plays the win animation, and for another winner it moves the camera on
 * the next frame. ReGame resets the shared state, then reloads the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System.Linq;
public class GameUI : MonoBehaviour {
    public GameObject player;

    public GameObject HatGameObject;
    /// <summary>
    /// 释放的帽子集合
    /// </summary>
    public List<GameObject> CastGameObjects = new List<GameObject>();

    /// <summary>
    /// Cleared by JumpClick; Update sets it again once at least a second has passed since LastTime.
    /// </summary>
    private bool CanJump = true;// 能否跳

    public Text roomStr;
    public GameObject ranklist;
    public GameObject RankListItem;
    public GameObject OverPanel;
    /// <summary>
    /// 游戏结束文本
    /// </summary>
    public Text OverStr;
    /// <summary>
    /// Set by each jump and by each re-arm in Update; a jump at 0.5 s keeps CanJump false until
    /// Time.time reaches 1.5 s.
    /// </summary>
    private float LastTime;      // 上次大跳跃的时间  
    private float CurTime;	// 本次跳跃时间  
    private InitSocket socket;
    private Vector3 winPos;
    private bool winPosState;
    /// <summary>
    /// 排行榜列
    /// </summary>
    private List<GameObject> RList = new List<GameObject>();
    /// <summary>
    /// The refresh fires when this drops below 0: every 11th frame, about every 0.37 s at the 30
    /// fps InitSocket sets.
    /// </summary>
    private int UpdateIndex = 10;
    // Use this for initialization
    void Start()
    {
        //绑定消息
        InitDelegate.FinishDel = null;
        InitDelegate.FinishDel += FinishMsg;
        LastTime = Time.time;
        CurTime = Time.time;
        if (Global.ShowList)
        {
            ranklist.SetActive(true);
        }
        else
        {
            ranklist.SetActive(false);
        }
    }

    /// <summary>
    /// msg is not read, so GameController's empty string and the server's finish body act alike.
    /// </summary>
    public void FinishMsg(string msg)
    {
        //游戏结束
        OverPanel.SetActive(true);
        // The winner is the first entry by greenHatNum, highest first; an empty AllPlayerData
        // makes First() throw.
        var ordDic = from pair in Global.AllPlayerData orderby pair.Value.greenHatNum descending select pair;
        Dictionary<int, Player> pairs = ordDic.ToDictionary(o => o.Key, o => o.Value);
        OverStr.text = "玩家【<color=green>" + pairs.First().Value.nickName + "</color>】被戴了【<color=red>" + pairs.First().Value.greenHatNum + "</color>】顶原谅之帽\n<color=green>已经成了一道绿光</color>";
        int winId = pairs.First().Key;
        if (winId == Global.mySelf.gameId)
        {
            //自己赢了
            GameObject.Find("player").GetComponent<Animator>().SetTrigger("yjq");
        }
        else
        {
            //播放赢者动画
            GameObject.Find("Other/" + winId).GetComponent<Animator>().SetTrigger("yjq");
            //让摄像机跟随赢者
            winPos = GameObject.Find("Other/" + winId).transform.localPosition;
            winPosState = true;
        }
        //展示广告
        GameObject.Find("ads").GetComponent<ADSManager>().ShowFullAd();
    }

    public void ReGame()
    {
        // Player state is wiped before the scene reloads so the new round starts with no scores;
        // the local player stays on the leaderboard.
        Global.AllPlayerData.Clear();
        Global.mySelf.greenHatNum = 0;
        Global.mySelf.hatNum = 0;
        Global.AllPlayerData.Add(Global.mySelf.gameId, Global.mySelf);
        Global.isMove = true;
        GameObject.Find("map").GetComponent<GameController>().ResetTime();
        // Only the dictionary is emptied here; the hat objects go with the scene reload below.
        GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary().Clear();
        Application.LoadLevel("Game");
    }

    public void Share()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        UpdateIndex--;
        if (UpdateIndex < 0)
        {
            //更新排行榜
            UpdateIndex = 10;
            UpdateRankList();
        }
        // Runs for one frame only, as the flag is cleared at once. Lerp goes from winPos toward
        // the camera's spot by deltaTime * 5; at 30 fps t is about 0.17, so camera x 0 and
        // winPos.x 10 give x 8.3.
        if (winPosState)
        {
            //锁定摄像机
            Global.isMove = false;
            winPosState = false;
            Camera.main.transform.localPosition = Vector3.Lerp(new Vector3(winPos.x, winPos.y, Camera.main.transform.position.z), Camera.main.transform.position, Time.deltaTime * 5);
        }
        CurTime = Time.time;
        if (CurTime - LastTime >= 1)
        {
            LastTime = CurTime;
            CanJump = true;
        }
    }
    /// <summary>
    /// 跳的点击事件
    /// </summary>
    public void JumpClick()
    {
        if (!CanJump)
        {
            return;
        }
        CanJump = false;
        LastTime = Time.time;
        player.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 800));
        player.GetComponent<Animator>().SetTrigger("jump");
    }

    /// <summary>
    /// 扔帽子
    /// </summary>
    public void CaskClick()
    {
        if (Global.mySelf.hatNum > 0)
        {
            Vector3 pos = player.transform.localPosition;
            // As a trigger collider, the thrown hat fires trigger events instead of colliding.
            GameObject hat = Instantiate(HatGameObject, new Vector3(pos.x, pos.y + 1, -5), Quaternion.identity);
            hat.GetComponent<PolygonCollider2D>().isTrigger = true;
            if (player.GetComponent<SpriteRenderer>().flipX)
            {
                hat.GetComponent<Rigidbody2D>().AddForce(Vector2.left * 500);
            }
            else
            {
                hat.GetComponent<Rigidbody2D>().AddForce(Vector2.right * 500);
            }
            hat.GetComponent<hatGameobject>().isCast = true;
            // Global.mySelf.hatNum is not changed here; the lowered count hatNum - 1 goes to
            // PlayerController.UpdateMySelf.
            player.GetComponent<PlayerController>().UpdateMySelf(Global.mySelf.nickName, Global.mySelf.gameId, Global.mySelf.hatNum - 1, Global.mySelf.greenHatNum, 0, 0);
        }
    }
    /// <summary>
    /// 更新排行榜
    /// </summary>
    public void UpdateRankList()
    {
        if (Global.AllPlayerData.Count <= 0)
        {
            return;
        }
        var ordDic = from pair in Global.AllPlayerData orderby pair.Value.greenHatNum descending select pair;
        Dictionary<int, Player> pairs = ordDic.ToDictionary(o => o.Key, o => o.Value);
        int num = 1;
        foreach (KeyValuePair<int, Player> item in pairs)
        {
            GameObject ob;
            // Rows are reused by rank: row n is RList[n - 1] if it exists, otherwise a new
            // RankListItem is made under ranklist and appended.
            if (num <= RList.Count)
            {

                ob = RList[num - 1];
            }
            else
            {
                ob = Instantiate(RankListItem);
                ob.name = item.Key.ToString();
                ob.transform.parent = ranklist.transform;
                RList.Add(ob);
            }
            ob.GetComponent<Text>().text = num + ". " + item.Value.nickName + " \t" + item.Value.greenHatNum;
            num++;
        }
    }
}
