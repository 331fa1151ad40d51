/*
 * A popup label that moves under Canvas on Start and destroys itself 1.5 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class showMessageTips :MonoBehaviour {
		public Text showText;
		// Use this for initialization
		void Start () {
				gameObject.transform.parent = GameObject.Find ("Canvas").transform;
				Destroy(gameObject,1.5f);
		}

		public void setText(string text){
				showText.text = text;
		}
}
