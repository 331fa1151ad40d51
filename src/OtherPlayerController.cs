/*
 * Drives one remote player's avatar, whose GameObject name is the player id. The jump and move
 * handlers hang on static InitDelegate events and skip messages for other ids. UpdateOtherPlayer
 * refreshes the labels, stacks one hat sprite per worn hat and tints the body by that count.
 * Thrown hats spawn as triggers marked isCast, and hitting a hat listed in HatController removes
 * it and raises this player's owned count in Global.AllPlayerData.
 */
using UnityEngine;
using SuperSocket.ClientEngine;
using LitJson;
using System.Collections.Generic;

public class OtherPlayerController : MonoBehaviour {
		public GameObject hat;
		public int playerid;
		private bool IsLeft;
		/// <summary>
		/// Hat sprites already drawn on this avatar; Count is compared with the worn count so that
		/// only the missing ones are added.
		/// </summary>
		private List<GameObject> drawGreenhatNum = new List<GameObject>();
		private HatController hatController;
		// Use this for initialization
		void Start () {
				Global.OtherPlayerNum++;
				// Every controller subscribes, and unsubscribes in OnDestroy.
				InitDelegate.PlayerJumpDel += OtherPlayerJump;
				InitDelegate.PlayerMoveDel += OtherPlayerMove;
				// Requires a scene object named HatController.
				hatController = GameObject.Find ("HatController").GetComponent<HatController> ();
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		//更新ui
		public void UpdateOtherPlayer(string name,int id,int hNum,int gNum,float x,float y){
				// Labels are found by the path id/childName, so the object must already be named
				// with this id.
				playerid = id;
				//更新姓名显示
				GameObject.Find (id+"/playerName").GetComponent<TextMesh> ().text = name;
				//更新拥有数量显示
				GameObject.Find (id+"/playerHave").GetComponent<TextMesh> ().text = "拥有:" + hNum;
				//更新顶着的数量
				GameObject.Find (id+"/playerWore").GetComponent<TextMesh> ().text = "顶着:" + gNum;
				//如果画的数量和得到的数量相等，返回不处理
				if (drawGreenhatNum.Count == gNum) {
						return;
				}
				//加绿色帽子
				for (int i = drawGreenhatNum.Count; i<gNum; i++) {
						//判断是否有预加载
						if(hat == null){
								hat= Resources.Load<GameObject> ("hat-sheet0");
						}
						// Each copy is a child with its collider off and no Rigidbody2D, so it
						// rides along without physics. Hat i sits i*0.2+1 above the body, for
						// example i = 2 at +1.4, and sorting order i draws later hats in front.
						GameObject copyhat = Instantiate (hat, Vector3.zero, Quaternion.identity);
						copyhat.transform.parent = transform;
						copyhat.GetComponent<PolygonCollider2D> ().enabled = false;
						Destroy (copyhat.GetComponent<Rigidbody2D> ());
						copyhat.GetComponent<SpriteRenderer> ().sortingOrder = i;
						copyhat.transform.position = new Vector3 (transform.position.x, transform.position.y + i * 0.2f + 1, transform.position.z);
						drawGreenhatNum.Add (copyhat);
				}
				//每3顶绿色帽子换一种颜色
				int t_head = gNum / 3;
				// 7 worn hats give 7/3 = 2 and Global.pc[2]; 15 or more cap at Global.pc[5], so pc
				// needs at least six colours.
				if (t_head < 0) {
						return;
				}
				//超过上限时使用最后一种颜色
				if (t_head < 5) {
						gameObject.GetComponent<SpriteRenderer> ().material.color = Global.pc [t_head];
				} else {
						gameObject.GetComponent<SpriteRenderer> ().material.color = Global.pc [5];
				}
				
		}
		public void OtherPlayerJump(string msg){
				C_action jump = JsonMapper.ToObject<C_action> (msg);
				int id = jump.p;
				if(name=="" + id){
						string action = jump.a;
						// jump plays the animation with an upward force of 500; facetol and
						// facetor flip the sprite and record the facing that throw uses.
						if(action=="jump"){
								gameObject.GetComponent<Animator> ().SetTrigger ("jump");
								gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, 500));
						}else if(action == "facetol"){
								 gameObject.GetComponent<SpriteRenderer> ().flipX = true;
								IsLeft =true;
						}else if(action=="facetor"){
								gameObject.GetComponent<SpriteRenderer> ().flipX = false;
				IsLeft =false;
						}else if(action == "throw"){
								Vector3 vector3 = gameObject.transform.localPosition;
								if(hat == null) {
										hat = Resources.Load<GameObject> ("hat-sheet0");
								}

								GameObject hatGameobject = Instantiate (hat, new Vector3 (vector3.x, vector3.y + 1, -5), Quaternion.identity);
								hatGameobject.GetComponent<PolygonCollider2D> ().isTrigger = true;
								if (IsLeft) {
										hatGameobject.GetComponent<Rigidbody2D> ().AddForce (Vector2.left * 500);
								} else {
										hatGameobject.GetComponent<Rigidbody2D> ().AddForce (Vector2.right * 500);
								}
								//其他人丢出的帽子控制不能吃到自己丢出的帽子
								hatGameobject.GetComponent<hatGameobject> ().isCast = true;
						}
						
				}
		}
		//根据玩家方向翻转
		public void flipPlayer(int isL){
				// 0 faces left and any other value faces right; the flag decides which way thrown
				// hats fly.
				if (isL == 0) {
						this.gameObject.GetComponent<SpriteRenderer> ().flipX = true;
						IsLeft = true;
				} else {
						this.gameObject.GetComponent<SpriteRenderer> ().flipX = false;
						IsLeft = false;
				}
		}
		public void CastHat(){
				Vector3 vector3 = gameObject.transform.localPosition;
				if(hat == null) {
						hat = Resources.Load<GameObject> ("hat-sheet0");
				}

				// The hat starts one unit above the avatar at z = -5 with a trigger collider, so
				// hatGameobject.OnTriggerEnter2D handles its hits.
				GameObject hatGameobject = Instantiate (hat, new Vector3 (vector3.x, vector3.y + 1, -5), Quaternion.identity);
				hatGameobject.GetComponent<PolygonCollider2D> ().isTrigger = true;
				if (IsLeft) {
						hatGameobject.GetComponent<Rigidbody2D> ().AddForce (Vector2.left * 500);
				} else {
						hatGameobject.GetComponent<Rigidbody2D> ().AddForce (Vector2.right * 500);
				}
				//其他人丢出的帽子控制不能吃到自己丢出的帽子
				hatGameobject.GetComponent<hatGameobject> ().isCast = true;
		}
		public void OtherPlayerMove(string msg){
				//坐标获取解析
				C_position pos = JsonMapper.ToObject<C_position>(msg);
				// One message holds positions for many players; only the entry matching this
				// object's name moves the avatar, keeping its z.
				foreach(PosMsgSub posMsgSub in pos.p){
						int id = posMsgSub.p;
						if(name == "" + id){
								gameObject.transform.localPosition = new Vector3 ((float)posMsgSub.x,(float)posMsgSub.y,transform.localPosition.z);
						}
				}
		}
		//根据帽子碰撞效果
		void OnCollisionEnter2D(Collision2D coll){
				// A collider counts as a hat only if its name equals a key here. The pre-increment
				// below stores the raised hatNum in the shared Player before redrawing.
				Dictionary<int,GameObject> tDictionary = hatController.GetHatDictionary();
				foreach(KeyValuePair<int,GameObject> kvp in tDictionary){
						//碰撞的玩家id
						if(kvp.Key.ToString() == coll.transform.name){
								//判断字典是否存在
								if(hatController.GetHatDictionary().ContainsKey(int.Parse(coll.transform.name))){
										//从字典移除
										hatController.GetHatDictionary().Remove(int.Parse(coll.gameObject.name));
										//摧毁帽子
										Destroy(coll.gameObject);
								}

								//更新数据
								foreach(KeyValuePair<int,Player> kvp2 in Global.AllPlayerData){
										//拥有帽子数量+1
										if(kvp2.Value.gameId.ToString() == gameObject.name){
												//更新姓名显示
												UpdateOtherPlayer (kvp2.Value.nickName,kvp2.Value.gameId, ++kvp2.Value.hatNum, kvp2.Value.greenHatNum, 0f, 0f);
										}
								}

								//将碰撞到的帽子修改为图层不碰撞图层
								coll.gameObject.layer = 9;
								// Returning is required: the dictionary was changed, and
								// continuing the foreach would throw InvalidOperationException.
								return;
						}
				}
		}
		//当销毁时 减少人数
		void OnDestroy(){
				// Pairs with Start; without unsubscribing, the static events would keep calling
				// this destroyed component.
				Global.OtherPlayerNum--;
				InitDelegate.PlayerJumpDel -= OtherPlayerJump;
				InitDelegate.PlayerMoveDel -= OtherPlayerMove;
		}
}
