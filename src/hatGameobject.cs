/*
 * Handles a thrown hat touching a player: only hats marked isCast react, and such a hat destroys
 * itself and adds one worn hat to whoever it touched.
 */
using UnityEngine;
using SuperSocket.ClientEngine;
using System.Collections.Generic;

public class hatGameobject : MonoBehaviour {
		public bool isCast;
		private InitSocket socket;
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		//碰撞是否被玩家捡起
		void OnTriggerEnter2D(Collider2D coll){
				if (isCast) {
						//摧毁帽子
						Destroy (gameObject);
						// Destroy is deferred to the end of the frame, so the code below still
						// runs. otherPlayer objects are matched to AllPlayerData by name, and
						// Player means this client.
						if (coll.transform.tag == "otherPlayer") {
								//更新数据
								foreach (KeyValuePair<int,Player> kvp in Global.AllPlayerData) {
										//绿帽子数量+1
										if (kvp.Value.gameId.ToString () == coll.name) {
												kvp.Value.greenHatNum++;
												//更新姓名显示
												coll.GetComponent<OtherPlayerController> ().UpdateOtherPlayer (kvp.Value.nickName, kvp.Value.gameId, kvp.Value.hatNum, kvp.Value.greenHatNum,0f,0f);
										}

								}
						} else if (coll.transform.tag == "Player") {
								//更新自己缓存绿色帽子数量
								Global.mySelf.greenHatNum++;
								GameObject.Find ("player").GetComponent<PlayerController> ().UpdateMySelf (Global.mySelf.nickName,Global.mySelf.gameId, Global.mySelf.hatNum, Global.mySelf.greenHatNum,0f,0f);
						}
				}
		}
}
