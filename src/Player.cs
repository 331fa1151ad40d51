/*
 * Plain data for one player: nickname, id, hats owned and hats worn, filled by InitPlayer.
 */
using UnityEngine;

//玩家信息数据类

public class Player  {
		public string nickName;
		public int gameId;
		public int hatNum;
		public int greenHatNum;

		public void InitPlayer(string name,int id,int hNum,int gNum){
				nickName = name;
				gameId =id;
				hatNum = hNum;
				greenHatNum = gNum;
		}
}
