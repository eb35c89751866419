using UnityEngine;

public class TutorialEntry : MonoBehaviour {
	GameObject content; //the collapsable content of a tutorial entry

	private void Awake(){
		// transform.Find searches direct children only. Awake throws if no child named Seperator
		// exists.
		this.content = base.gameObject.transform.Find ("Seperator").gameObject;
	} //void Awake()

	public void BtClick(){
		if (this.content.activeInHierarchy) {
			this.content.SetActive (false);
		} else {
			this.content.SetActive (true);
		}
	} //void BtClick()
} //class TutorialEntry
