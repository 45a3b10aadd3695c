using UnityEngine;

/// <summary>
/// A touch stick on its GUITexture. A finger that starts inside the texture holds the stick until it
/// lifts; position is its offset from the texture's centre, -1 to 1 on each axis (length at most 1).
/// </summary>
public class Joystick : MonoBehaviour
{
	public Vector2 position;
	
	private int fingerId = -1;
	private bool touchedBegan;
	
	private void Update()
	{
		this.touchedBegan = false;
		for(int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if(this.fingerId < 0) {
				if(touch.phase == TouchPhase.Began && guiTexture.HitTest(touch.position, Camera.main)) {
					this.fingerId = touch.fingerId;
					this.touchedBegan = true;
					SetPosition(touch.position);
				}
			}
			else if(touch.fingerId == this.fingerId) {
				if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
					this.fingerId = -1;
					this.position = new Vector2(0, 0);
				}
				else {
					SetPosition(touch.position);
				}
			}
		}
	}
	
	private void SetPosition(Vector2 touchPos)
	{
		Rect inset = guiTexture.pixelInset;
		float halfWidth = inset.width / 2;
		float halfHeight = inset.height / 2;
		float x = (touchPos.x - (transform.position.x * Screen.width + inset.x + halfWidth)) / halfWidth;
		float y = (touchPos.y - (transform.position.y * Screen.height + inset.y + halfHeight)) / halfHeight;
		float length = new Vector2(x, y).magnitude;
		if(length > 1) {
			x /= length;
			y /= length;
		}
		this.position = new Vector2(x, y);
	}
	
	public bool IsFingerDown()
	{
		return this.fingerId >= 0;
	}
	
	public bool GetTouchedBegan()
	{
		return this.touchedBegan;
	}
}
