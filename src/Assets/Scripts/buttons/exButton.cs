using System;
using UnityEngine;

// A sprite button: shows the atlas element overTexture while pressed and normalTexture otherwise
// (index1 and index2 are their indexes in the sprite's atlas).
public class exButton : MouseInteractive
{
	public string normalTexture;
	public string overTexture;
	public int index1;
	public int index2;
	public exSprite sp;

	private bool initialized;

	void Start ()
	{
		initialize ();
	}

	public void initialize ()
	{
		if (initialized) {
			return;
		}
		initialized = true;
		sp = GetComponent<exSprite> ();
		onMouseDown += HandleonMouseDown;
		onMouseUp += HandleonMouseUpOut;
		onMouseOut += HandleonMouseUpOut;
		updateIndexes ();
	}

	private void updateIndexes ()
	{
		index1 = sp.atlas.GetIndexByName (normalTexture);
		index2 = sp.atlas.GetIndexByName (overTexture);
	}

	protected virtual void HandleonMouseDown (object sender, EventArgs e)
	{
		updateIndexes ();
		sp.SetSprite (sp.atlas, index2, false);
	}

	protected virtual void HandleonMouseUpOut (object sender, EventArgs e)
	{
		updateIndexes ();
		sp.SetSprite (sp.atlas, index1, false);
	}
}
