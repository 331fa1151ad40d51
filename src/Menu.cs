/*
 * Handles the menu scene. It reads a nickname, records this client as player 1 in the shared
 * Global state and loads the Game scene. It also handles a login reply that carries a
 * server-assigned id. Login replies reach LoginSuccess through the static InitDelegate.LoginDel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

		public InputField NameInputField;
		public InputField RoomInputField;
		private InitSocket socket;
		public GameObject tip;
		public GameObject bg;

		void Start () {
				//绑定登录消息
				InitDelegate.LoginDel = null;
				// LoginDel was just cleared, so this handler is its only subscriber, whatever
				// earlier Menu instances had added.
				InitDelegate.LoginDel += LoginSuccess;
				//设置背景，排行榜可视，背景不可/可视
				Color origin = bg.GetComponent<Image> ().color;

				if (Global.ShowList) {
						//排行榜可视，背景也可视
				} else {
						// Keeps the colour but sets alpha to 0, which hides the background when
						// the list is not shown.
						bg.GetComponent<Image> ().color = new Color (origin.r, origin.g, origin.b, 0);
				}
		}
		
		// Update is called once per frame
		void Update () {
		
		}

		//进入游戏函数
		public void EnterGame(){
				//获取名字
				string nickName = NameInputField.text;
				//检验用户是否输入名字
				if(string.IsNullOrEmpty(nickName)){
						Debug.Log("请输入名字");
						//显示提示框
						GameObject message = Instantiate (tip);
						message.GetComponent<showMessageTips> ().setText("请输入名字");
						return;
				}
				string roomID = RoomInputField.text;
				if(string.IsNullOrEmpty(roomID)){
						roomID= "0";//默认房间
				}
				//存储全局名字
				Global.myName = nickName;//设置缓存
				Global.roomid = 0;
				Player player = new Player ();
				player.InitPlayer (Global.myName, 1, 0, 0);
				Global.mySelf = player;
				// Dictionary.Add requires that key 1 is not already in AllPlayerData.
				Global.AllPlayerData.Add (1, player);
				//直接启动
				Application.LoadLevel ("Game");
		}
		private void LoginSuccess(string msg){
				C_login login = LitJson.JsonMapper.ToObject<C_login>(msg);
				int id = login.p;
				//根据昵称判断是否是本人发送的消息
				if(string.IsNullOrEmpty(login.n)){
						Global.roomid = login.roomid;
						Player player = new Player ();
						player.InitPlayer (Global.myName, id, 0, 0);
						Global.mySelf = player;
						Global.AllPlayerData.Add (id, player);
						Application.LoadLevel ("Game");
				}
		}

		//更多navbtn方法
		public void moreBtn(){
				Application.OpenURL ("https://itunes.apple.com/cn/developer/example-developer/id0000000000");
		}
		
}
