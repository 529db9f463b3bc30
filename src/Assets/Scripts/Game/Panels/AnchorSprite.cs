/*
 * Moves up to two linked transforms horizontally to the left and right edges of this object's
 * sprite bounding rect, each shifted by its own offset. Each moved transform then updates its own
 * anchors, so one updateAnchors call passes down a chain.
 */
using UnityEngine;

public class AnchorSprite : MonoBehaviour
{
	private exSprite sp;
	public Transform anchorLeft;
	public float anchorOffsetLeftX;
	public Transform anchorRight;
	public float anchorOffsetRightX;

	void Awake()
	{
		sp = GetComponent<exSprite>();
	}

	public void updateAnchors()
	{
		if (anchorLeft != null || anchorRight != null)
		{
			Rect rect = sp.boundingRect;
			Vector3 pos = transform.position;
			if (anchorLeft != null)
			{
				// Edge x is world x plus the rect's xMin plus the offset; for example, pos.x 2,
				// xMin -1 and offset 0.5 give 1.5.
				float x = pos.x + rect.xMin + anchorOffsetLeftX;
				Utilites.setPosX(anchorLeft, x);
				updateAnchorNext(anchorLeft);
			}
			if (anchorRight != null)
			{
				float x = pos.x + rect.xMax + anchorOffsetRightX;
				Utilites.setPosX(anchorRight, x);
				updateAnchorNext(anchorRight);
			}
		}
	}

	private void updateAnchorNext(Transform t)
	{
		AnchorSprite a = t.GetComponent<AnchorSprite>();
		if (a != null)
		{
			a.updateAnchors();
		}
		exSpriteFontAutoSize f = t.GetComponent<exSpriteFontAutoSize>();
		if (f != null)
		{
			f.updateAnchors();
		}
	}
}
