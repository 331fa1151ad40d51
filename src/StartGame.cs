using UnityEngine;

//启动场景
public class StartGame : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// A bootstrap scene that only loads "Menu".
				Application.LoadLevel ("Menu");
		}
		
		// Update is called once per frame
		void Update () {
		
		}
}
