/*
 * Switches the button animator between states: buttonType 1 or 2, or the ToDefault trigger.
 */
using UnityEngine;

public class AvPurchaseBtnEffect : AnimatorDesire {

    //抽取第一个或者第十个按键上的新角色
	void ChangeToDiamond () {
	    animtor.SetInteger("buttonType",1);
	}
	
	void ChangeToTicket () {
		animtor.SetInteger("buttonType",2);
	}
	
	void ChangeToDefault () {
        animtor.SetTrigger("ToDefault");
	}
}
