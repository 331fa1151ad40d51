/*
 * Moves a computer-driven avatar, picking a random action whenever its timer runs out and acting
 * through its OtherPlayerController.
 */
using UnityEngine;

//模拟玩家的简单行为
public class playerai : MonoBehaviour {
		private float total;
		/// <summary>
		/// Whole seconds the current action lasts before the next pick.
		/// </summary>
		private int changetime;
		public GameObject hat;
		//-1停止，0向左，1向右
		private int movestate = -1;
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
				total += Time.deltaTime;
				if (movestate == 0) {
						// Walking turns around at x = -30 and 30, which keeps the avatar in the
						// band it was spawned in.
						gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x - 0.13f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
						//到达左边界，掉头
						if (gameObject.transform.localPosition.x < -30) {
								movestate = 1;
								gameObject.GetComponent<OtherPlayerController> ().flipPlayer (1);
						}
				} else if (movestate == 1) {
						gameObject.transform.localPosition = new Vector3 (gameObject.transform.localPosition.x + 0.13f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.z);
						//到达右边界，掉头
						if (gameObject.transform.localPosition.x > 30) {
								movestate = 0;
								gameObject.GetComponent<OtherPlayerController> ().flipPlayer (0);
						}
				}
				//到时间换一个动作
				if (total > changetime) {
						total = 0;
						ChangeState ();
				}
		}
		//随机选择动作
		void ChangeState(){
				// Random.Range with ints excludes the top, so rand is 0..999: 0-300 walks left
				// (301 values), 301-600 walks right, 601-800 jumps, and 801-999 throws a hat.
				int rand = Random.Range (0, 1000);
				if (rand >= 0 && rand <= 300) {
						LeftRun ();
				} else if (rand > 300 && rand <= 600) {
						RightRun ();
				} else if (rand > 600 && rand <= 800) {
						Jump ();
				} else {
						Cast ();
				}
		}
		void LeftRun(){
				// 0 to 4 whole seconds, with the top bound excluded.
				changetime = Random.Range (0, 5);
				movestate = 0;
				gameObject.GetComponent<OtherPlayerController> ().flipPlayer (0);
		}
		void RightRun(){
				changetime = Random.Range (0, 5);
				movestate = 1;
				gameObject.GetComponent<OtherPlayerController> ().flipPlayer (1);
		}
		void Jump(){
				changetime = 3;
				gameObject.GetComponent<Animator> ().SetTrigger ("jump");
				gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, 800));
				movestate = -1;
		}
		//丢帽子
		void Cast(){
				// With 0, the next frame picks again, since any positive deltaTime makes total
				// exceed it.
				changetime = 0;
				movestate = -1;
				gameObject.GetComponent<OtherPlayerController> ().CastHat ();
		}
}
