/*
 * Attached to the left and right on-screen buttons, it holds Global.isLeft or Global.isRight true
 * while the pointer is pressed, and PlayerController.Update moves the avatar while a flag is set.
 * Any other object name has no effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

//按钮是否按下控制类
//直接安装在按钮上
public class TimeBtnDown : MonoBehaviour,IPointerDownHandler,IPointerUpHandler {
		private string name;
		// Use this for initialization
		void Start () {
				name = this.gameObject.name;
		}
		//实现IPointerDownHandler中的方法，初始化eventData
		public void OnPointerDown(PointerEventData eventData)
		{
				if(name =="leftButton"){
						Global.isLeft = true;
				}
				if(name =="rightButton"){
						Global.isRight = true;
				}
		}      
		//实现IPointerUpHandler中的方法，初始化eventData
		public void OnPointerUp(PointerEventData eventData)
		{
				if(name =="leftButton"){
						Global.isLeft = false;
				}
				if(name =="rightButton"){
						Global.isRight = false;
				}
		}  
}
