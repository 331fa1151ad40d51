/*
 * Controls this client's own avatar. Start wires scene objects, starts a coroutine that streams
 * the position to the server every 0.1 s, and draws labels and worn hats from Global.mySelf. Each
 * frame the avatar moves while the on-screen buttons hold Global.isLeft or isRight, the server
 * hears of facing flips, and the camera eases toward the avatar. Hat collisions raise the owned
 * count, and UpdateMySelf, also called from OtherPlayerEnter and hatGameobject, writes counts into
 * Global.mySelf and redraws.
 */
using UnityEngine;
using System.Collections;
using SuperSocket.ClientEngine;
using System.Collections.Generic;
using LitJson;

public class PlayerController : MonoBehaviour {
		public int playerid;
		public GameObject hat;
		//绿色帽子
		private List<GameObject> drawGreenhatNum;
		private InitSocket socket;
		private BoxCollider2D playerBoxCollider2D;
		private bool ISLeft;
		private HatController hatController;
		// Use this for initialization
		void Start () {
				playerBoxCollider2D = gameObject.GetComponent<BoxCollider2D> ();
				//添加用来储存绿色帽子的数量
				drawGreenhatNum = new List<GameObject> ();
				hatController = GameObject.Find ("HatController").GetComponent<HatController> ();
				// Requires scene objects named HatController and InitSocket.
				socket = GameObject.Find ("InitSocket").GetComponent<InitSocket> ();
				StartCoroutine (SyncMyPos ());
				//initplayer
				InitPlayerUI ();
		}

		//同步携程，每隔0.1s去同步
		IEnumerator SyncMyPos(){
				while (true) {
						if (socket.GetSocket ().IsConnected) {
								Vector3 pos = gameObject.transform.localPosition;
								// Hand-built JSON of type p with this object's local x and y, sent
								// only while connected.
								socket.SendMsg ("{\"t\":\"p\",\"x\":" + pos.x + ",\"y\":" + pos.y + "}");
						}
						// The loop never ends by itself; it stops only when the object is
						// deactivated or destroyed.
						yield return new WaitForSeconds (0.1f);
				}
		}

		//初始化玩家信息显示
		void InitPlayerUI(){
				GameObject.Find ("player/playerName").GetComponent<TextMesh> ().text = Global.mySelf.nickName;
				GameObject.Find ("player/playerHave").GetComponent<TextMesh> ().text = "拥有:" + Global.mySelf.hatNum;
				GameObject.Find ("player/playerWore").GetComponent<TextMesh> ().text = "顶着:" + Global.mySelf.greenHatNum;
				//更新帽子数量
				if (drawGreenhatNum.Count == Global.mySelf.greenHatNum) {
						return;
				}
				// Adds hats from the drawn count up to greenHatNum, hat i at i*0.2+1 above the
				// body. For example, 3 worn hats with 1 drawn add i = 1 and 2 at +1.2 and +1.4.
				for (int i = drawGreenhatNum.Count; i<Global.mySelf.greenHatNum; i++) {
						GameObject hat = Instantiate (this.hat, Vector3.zero, Quaternion.identity);
						hat.transform.parent = transform;
						hat.GetComponent<PolygonCollider2D> ().enabled = false;
						Destroy (hat.GetComponent<Rigidbody2D> ());
						hat.GetComponent<SpriteRenderer> ().sortingOrder = i;
						hat.transform.position = new Vector3 (transform.position.x, transform.position.y + i * 0.2f + 1, transform.position.z);
						drawGreenhatNum.Add (hat);
				}
				//每3顶绿色帽子换一种颜色
				int t_head=Global.mySelf.greenHatNum/3;
				// greenHatNum/3 picks the tint, so 8 gives Global.pc[2], and 15 or more cap at
				// Global.pc[5].
				if(t_head<0){
						return;
				}
				//超过上限时使用最后一种颜色
				if(t_head<5){
						gameObject.GetComponent<SpriteRenderer>().material.color = Global.pc[t_head];
				}else{
						gameObject.GetComponent<SpriteRenderer>().material.color = Global.pc[5];
				}
		}
		public void UpdateMySelf(string nickName,int id,int hNum,int gNum,float x,float y){
				//更新拥有数量
				Global.mySelf.hatNum = hNum;
				Global.mySelf.greenHatNum = gNum;
				playerid = id;
				//UI更新
				InitPlayerUI ();
		}
		// Update is called once per frame
		void Update () {
				if (Global.isLeft) {
						ButtonEvent (1);
				}
				if (Global.isRight) {
						ButtonEvent (2);
				}
				if (Global.isMove) {
						Vector3 vector3 = gameObject.transform.position;
						// Lerp runs from the avatar toward the current camera position with a
						// small t, so the camera lands almost on the avatar; at t = 0.01 it keeps
						// 1% of the gap.
						Camera.main.transform.localPosition = Vector3.Lerp (new Vector3 (vector3.x, vector3.y, Camera.main.transform.position.z), Camera.main.transform.position, Time.deltaTime * 0.5f);
				}
		}

		//移动事件
		void ButtonEvent(int eventType){
				if(eventType == 1){
						// The avatar's own collider is off during the one-unit linecast so the
						// cast does not hit itself; only a hit tagged red_a blocks the 0.13 step.
						playerBoxCollider2D.enabled = false;
						RaycastHit2D leftHit = Physics2D.Linecast (transform.position, new Vector3 (transform.position.x - 1, transform.position.y ,transform.position.z));
						playerBoxCollider2D.enabled = true;
						if(leftHit.transform == null || leftHit.transform && leftHit.transform.tag != "red_a"){
								gameObject.GetComponent<SpriteRenderer> ().flipX = true;
								// The server is told only when the facing actually flips, not on
								// every frame of movement.
								if (!ISLeft) {
										ChangeTarget (true);
								}
								ISLeft = true;
								gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x - 0.13f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
						}
				}
				if(eventType == 2){
						playerBoxCollider2D.enabled = false;
						RaycastHit2D rightHit = Physics2D.Linecast (transform.position, new Vector3 (transform.position.x + 1, transform.position.y ,transform.position.z));
						playerBoxCollider2D.enabled = true;
						if(rightHit.transform == null || rightHit.transform && rightHit.transform.tag != "red_a"){
								gameObject.GetComponent<SpriteRenderer>().flipX = false;
								if (ISLeft) {
										ChangeTarget (false);
								}
								ISLeft = false;
								gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x + 0.13f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
						}
				}
		}
		//碰撞效果
		void OnCollisionEnter2D(Collision2D coll){
				Dictionary<int,GameObject> tDictionary = hatController.GetHatDictionary();

				foreach(KeyValuePair<int,GameObject> kvp in tDictionary){
						//碰撞的玩家id
						if(kvp.Key.ToString() == coll.transform.name){
								//更新数据
								if(hatController.GetHatDictionary().ContainsKey(int.Parse(coll.transform.name))){
										//从字典移除
										hatController.GetHatDictionary().Remove(int.Parse(coll.gameObject.name));
										//摧毁帽子
										Destroy(coll.gameObject);
								}
								//销毁帽子
								Destroy (coll.gameObject);
								//拥有帽子 + 1
								UpdateMySelf(Global.mySelf.nickName,Global.mySelf.gameId,Global.mySelf.hatNum+1,Global.mySelf.greenHatNum,0,0);
								//将碰撞到的帽子修改为图层不碰撞图层
								coll.gameObject.layer = 9;
								// Returning is required: the dictionary was changed inside the
								// foreach, and continuing would throw.
								return;
						}
				}
		}
		//当方向改变会通知服务器数据改变
		public void ChangeTarget(bool IsLeft){
				// facetol and facetor are the same actions that OtherPlayerJump handles for remote
				// avatars.
				if(socket.GetSocket().IsConnected){
						if(IsLeft){
								socket.SendMsg ("{\"t\":\"move\",\"a\":\"facetol\"}");
						}else{
								socket.SendMsg ("{\"t\":\"move\",\"a\":\"facetor\"}");
						}
				}
		}
}
