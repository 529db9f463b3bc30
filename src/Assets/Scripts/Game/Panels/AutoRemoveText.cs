/*
 * Shows a text that rises and fades out over a given time, then destroys itself. initialize
 * fetches the text field and sets both timers, and Update relies on them.
 */
using UnityEngine;

public class AutoRemoveText : MonoBehaviour
{
	private float time;
	private float totalTime;

	public exSpriteFont textField;
	public exBitmapFont[] fonts = new exBitmapFont[2];

	public Color color { set { textField.botColor = value; textField.topColor = value; } }
	
	public void initialize(string text, float time)
	{
		textField = GetComponent<exSpriteFont>();
		totalTime = time;
		this.time = time;
		textField.text = text;
	}
	
	void Update()
	{
		time -= Level.deltaTime;
		// Alpha is the fraction of time left; for example, 0.3 seconds left of 1.2 gives 0.25.
		float a = time / totalTime;

		textField.botColor = new Color(textField.botColor.r, textField.botColor.g, textField.botColor.b, a);
		textField.topColor = new Color(textField.topColor.r, textField.topColor.g, textField.topColor.b, a);
		if (textField.useOutline)
		{
			textField.outlineColor = new Color(textField.outlineColor.r, textField.outlineColor.g, textField.outlineColor.b, a);
		}

		float moveSpeed = 0.025f * Level.deltaTime;
		Utilites.setLocalPosY(transform, transform.localPosition.y + moveSpeed);

		if (time <= 0)
		{
			Destroy(gameObject);
		}
	}
}
