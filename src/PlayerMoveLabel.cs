using UnityEngine;

public class PlayerMoveLabel : MonoBehaviour {
	
	Vector3 movPos;

	// Use this for initialization
	void Start () {
		movPos = new Vector3(0,0,0);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void SetPos(Vector3 pos){
		// The label text is rebuilt only when the position changes.
		if( movPos != pos ){
			movPos = pos;
			guiText.text = "Mov Pos:"+movPos.ToString();
		}
	}

}
