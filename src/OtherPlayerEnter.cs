/*
 * Keeps a single persistent manager for remote players, which handles other-player login, logout
 * and periodic state messages from static InitDelegate events. Each remote player gets a copy of
 * the player prefab with PlayerController swapped for OtherPlayerController. The copy is named by
 * id, parented under Other and stored in otherPlayer, while its data goes to Global.AllPlayerData
 * through AddPlayer. OtherPlayerInfo updates known players, creates unknown ones with EnterPlayer
 * and forwards this client's own entry to PlayerController.
 */
using UnityEngine;
using UnityEngine.UI;
using  System.Collections.Generic;
using LitJson;

public class OtherPlayerEnter : MonoBehaviour {
		/// <summary>
		/// The _instance.
		/// </summary>
		public static bool _instance = false;

		public GameObject PlayerGameObject;
		/// <summary>
		/// Scene objects of remote players keyed by id; Add throws on a duplicate id, so an id must
		/// not already be present.
		/// </summary>
		public Dictionary<int,GameObject> otherPlayer = new Dictionary<int, GameObject>();
		public Text time;
		public GameObject HatGameObject;
		public GameObject RankListGameObject;
		private PlayerController pc;
		private InitSocket socket;
		//创建的时候
		void Start () {
				//保证该对象只存在一个
				if(_instance){
						Destroy (this.gameObject);
						return;
				}
				// Survives scene loads, so its subscriptions stay live across levels.
				DontDestroyOnLoad(this.gameObject);
				// The static flag is only ever set, never reset in this class, so any later copy
				// destroys itself in Start.
				_instance = true;

				//观察者消息返回
				InitDelegate.OtherLoginDel = null;
				InitDelegate.PlayerOutDel = null;
				InitDelegate.PlayerInfoDel = null;

				InitDelegate.OtherLoginDel += OtherLoginSuccess;
				InitDelegate.PlayerOutDel += ExitSuccess;
				InitDelegate.PlayerInfoDel += OtherPlayerInfo;

		}
		
		void Update () {
		
		}
		//进入成功回调的方法
		private void OtherLoginSuccess(string msg){
				C_login login = JsonMapper.ToObject<C_login> (msg);
				int id = login.p;
				//是否有昵称
				if(!string.IsNullOrEmpty(login.n)){
						// Only a non-empty nickname is handled here; the empty-nickname reply is
						// the case Menu.LoginSuccess takes.
						Debug.Log ("有玩家加入: " + login.n);
						GameObject otherPlayerObject = Instantiate(PlayerGameObject);
						//销毁PlayerController，使用OtherPlayerController
						Destroy( otherPlayerObject.GetComponent<PlayerController>());
						//取得OtherPlayerController脚本
						otherPlayerObject.AddComponent<OtherPlayerController> ();
						//添加标签
						otherPlayerObject.transform.tag = "otherPlayer";
						//修改名为id的格式
						otherPlayerObject.transform.name = "" + id;
						//父控件是Other物体
						otherPlayerObject.transform.parent = GameObject.Find ("Other").transform;
						//UI更新
						otherPlayerObject.GetComponent<OtherPlayerController> ().UpdateOtherPlayer (login.n, id,0,0,999,999);
						otherPlayer.Add (id, otherPlayerObject);
						//初始化存储玩家数据
						Player p = new Player ();
						p.InitPlayer(login.n, login.p, 0, 0);
						AddPlayer(id,p);
				}
		}
		//进入成功回调的方法-模拟器
		public void OtherLoginSuccessSim(string name, int id){
				Debug.Log ("有玩家加入: " + name);
				GameObject otherPlayerObject = Instantiate(PlayerGameObject);
				//销毁PlayerController，使用OtherPlayerController
				Destroy( otherPlayerObject.GetComponent<PlayerController>());
				//取得OtherPlayerController脚本
				otherPlayerObject.AddComponent<OtherPlayerController> ();
				//添加标签
				otherPlayerObject.transform.tag = "otherPlayer";
				//修改名为id的格式
				otherPlayerObject.transform.name = "" + id;
				//父控件是Other物体
				otherPlayerObject.transform.parent = GameObject.Find ("Other").transform;
				//UI更新
				otherPlayerObject.GetComponent<OtherPlayerController> ().UpdateOtherPlayer (name, id,0,0,Random.Range(-30f,30f),Random.Range(-30f,30f));
				// The position is random within -30..30 on both axes, the same band that playerai
				// walks in.
				otherPlayerObject.transform.localPosition = new Vector3 (Random.Range (-30f, 30f), Random.Range (-30f, 30f), 0);
				// playerai then drives this avatar locally by calling its OtherPlayerController.
				otherPlayerObject.AddComponent<playerai> ();
				otherPlayer.Add (id, otherPlayerObject);
				//初始化存储玩家数据
				Player p = new Player ();
				p.InitPlayer(name, id, 0, 0);
				AddPlayer(id,p);
		}
		//重新登陆的时候，会直接调用添加，有些时候可能会失败，通过先删除在进行添加
		void AddPlayer(int id,Player player){
				// Replaces any stale entry for the id, since Dictionary.Add would throw on a
				// duplicate key.
				if(Global.AllPlayerData.ContainsKey(id)){
						Debug.Log("删除玩家 = "+id);
						Global.AllPlayerData.Remove(id);
				}
				Global.AllPlayerData.Add (id, player);
		}
		/// <summary>
		/// 清理所有除当前玩家的其他玩家
		/// </summary>
		public void ClearOtherPlayer(){
				//从字典中取出GameObject，将gameobject销毁掉
				foreach(KeyValuePair<int,GameObject> kvp in otherPlayer){
						// All objects are destroyed before Clear, because removing entries during
						// the foreach would throw.
						Destroy(kvp.Value);
				}
				otherPlayer.Clear ();
		}

		/// <summary>
		/// 最新其他玩家状态方法：有一个新玩家）
		/// </summary>
		/// <param name="nickname">Nickname.</param>
		/// <param name="id">Identifier.</param>
		/// <param name="hNum">H number.</param>
		/// <param name="gNum">Green hat number.</param>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		public void EnterPlayer(string nickname,int id, int hNum, int gNum, float x, float y){
				GameObject otherPlayerObject = Instantiate (PlayerGameObject);
				Destroy (otherPlayerObject.GetComponent<PlayerController> ());
				otherPlayerObject.AddComponent<OtherPlayerController> ();
				otherPlayerObject.transform.tag = "otherPlayer";
				otherPlayerObject.transform.name = "" + id;
				// Set before parenting: without a parent, localPosition is world space, and
				// assigning transform.parent keeps that world position; z is -5.
				otherPlayerObject.transform.localPosition = new Vector3 (x, y, -5);
				otherPlayerObject.transform.parent = GameObject.Find ("Other").transform;
				otherPlayerObject.GetComponent<OtherPlayerController> ().UpdateOtherPlayer (nickname, id, hNum, gNum, x, y);
				otherPlayer.Add (id, otherPlayerObject);
				Player p = new Player ();
				p.InitPlayer (nickname, id,hNum,gNum);
				AddPlayer(id,p);
		}

		//退出成功
		public void ExitSuccess(string msg){
				C_login login = JsonMapper.ToObject<C_login> (msg);
				int id = login.p;
				// The departed player leaves AllPlayerData too; an unknown id is otherwise ignored.
				Global.AllPlayerData.Remove(id);
				if(otherPlayer.ContainsKey(id)){
						//判断字典中是否存在该玩家,有就执行删除操作
						GameObject go = otherPlayer[id]; 
						//从字典移除
						otherPlayer.Remove(id);
						// The entry is removed from the dictionary before the deferred Destroy, so
						// later messages no longer find this id.
						Destroy(go);
				}
		}
		//对发送消息解析
		public void OtherPlayerInfo(string msg){
				//设定时间
				C_playerInfo info = JsonMapper.ToObject<C_playerInfo> (msg);
				// The label is looked up lazily under Canvas/showTime. If the scene has none yet,
				// the whole message is skipped, player data included.
				if(time == null){
						GameObject gotime = GameObject.Find("Canvas/showTime");
						if(!gotime){
								return;
						}
						time = gotime.GetComponent<Text>();
				}
				if(time){
						// r is shown as minutes:seconds, the seconds with two digits; 125 displays as 2:05.
						time.text = "剩余时间："+(info.r/60)+":"+(info.r%60).ToString("d2");
				}

				// Each entry carries id p, nickname n, counts hp and hg, and position x, y.
				foreach(InfoMsgSub info2 in info.i){
						int id = info2.p;
						// Global.mySelf must already be set, as Menu does, before the first
						// message arrives.
						if(id != Global.mySelf.gameId){
								//进入此循环的没有自己
								//判断字典里面是否存在，存在更新玩家数据
								if(otherPlayer.ContainsKey(id)){
										otherPlayer[id].GetComponent<OtherPlayerController> ().UpdateOtherPlayer (info2.n, id, info2.hp, info2.hg, (float)info2.x, (float)info2.y);
										//更新玩家数据
										UpdatePlayerData(id,info2.hg);
								}else{
										EnterPlayer (info2.n, id, info2.hp, info2.hg, (float)info2.x, (float)info2.y);
								}
						}else{
								//当前玩家的更新UI
								pc = GameObject.Find ("player").GetComponent<PlayerController> ();
								if(pc){
										pc.UpdateMySelf(info2.n,id,info2.hp,info2.hg,(float)info2.x,(float)info2.y);
								}
								//更新玩家数据
								UpdatePlayerData(id,info2.hg);
						}
						
				}
		}
		/// <summary>
		/// 验证是否有ID存在于本地，有则更新全局字典
		/// </summary>
		/// <param name="id">Identifier.</param>
		/// <param name="gNum">Green hat number.</param>
		void UpdatePlayerData(int id,int gNum){
				// Only greenHatNum changes; ids missing from AllPlayerData are ignored.
				if(Global.AllPlayerData.ContainsKey(id)){
						Global.AllPlayerData[id].greenHatNum = gNum;
				}
		}
}
