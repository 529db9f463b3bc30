/*
 * Flies a menu-map airship back and forth along the child points p0, p1 and so on of the selected
 * path, only while the menu is on the map, briefing or challenge screen. state cycles through four
 * values: 0 cruises with a bobbing body, 1 moves the shadow onto a zone-tagged point and lowers
 * the body, 2 waits 5 seconds, and 3 raises the body and resumes cruising.
 */
using UnityEngine;
using System.Collections.Generic;


public class Zippelin : MonoBehaviour {

	public int state = 0;

	public GameObject zippBody;
	public GameObject zippShadow;

	private int currentPointInd = 1;

	public int currentPath = 0;
	public List<GameObject> paths;

	private Transform currentPoint;
	public float speed = 1f;

	public MainMenu mainMenu;

	private int dir = 1;

	private float waitTime = 0;

	private float yPosCounter = 0;

	private float yPosStartDown = 0;

	private bool initialized = false;

	void Start () {

		for ( int i = 0; i < paths.Count; i++)
		{
			for ( int j = 0; j < paths[i].transform.childCount; j++)
			{
				Transform tpoint = paths[i].transform.GetChild(j);
				if ( tpoint.tag != "zone" )
				{
					tpoint.gameObject.SetActive(false);	
				}
			}
		}
	}
	
	void Update () {

		if ( mainMenu.state != MainMenuState.MAP && mainMenu.state != MainMenuState.BRIEFING && mainMenu.state != MainMenuState.CHALLENGE)
		{
			return;
		}

		// Placement waits for the first active update, then puts the airship on p0 heading for p1.
		if ( !initialized )
		{
			initialized = true;
			Vector3 sp0 = paths[currentPath].transform.FindChild("p0").transform.localPosition;
			Utilites.setLocalPosXY(transform, sp0.x, sp0.y);
			currentPoint = paths[currentPath].transform.FindChild("p1").transform;
		}

		if ( state == 3)
		{
			float nyp = zippBody.transform.localPosition.y + Time.deltaTime * 8f;
			// The body rises at 8 units per second back to its height when descent began, then the
			// next point in dir becomes the goal.
			if ( nyp > yPosStartDown )
			{
				state = 0;
				nyp = yPosStartDown;

				currentPointInd+=dir;

				currentPoint = paths[currentPath].transform.FindChild("p" + currentPointInd);
			}
			
			Utilites.setLocalPosY(zippBody.transform, nyp);
		}else
		if ( state == 1 )
		{


			// Shadow position in the parent's space; moving it, then subtracting the offset, lands
			// the shadow rather than the body within 0.5 of the point.
			Vector3 currPos = transform.localPosition + zippShadow.transform.localPosition;


			if ( Mathf.Abs(currPos.x - currentPoint.localPosition.x ) > 0.5f || Mathf.Abs(currPos.y - currentPoint.localPosition.y ) > 0.5f )
			{
				currPos = Vector3.MoveTowards( currPos, currentPoint.localPosition, speed * Time.deltaTime );
				currPos -= zippShadow.transform.localPosition;
				Utilites.setLocalPosXY(transform, currPos.x, currPos.y);
			} 
			else
			{
				
				float nyp = zippBody.transform.localPosition.y - Time.deltaTime * 8f;

				// Descent stops 5 below the shadow's y, where the animation stops and the 5-second
				// wait begins.
				if ( nyp < zippShadow.transform.localPosition.y - 5f)
				{
					waitTime = 5f;
					state = 2;
					nyp = zippShadow.transform.localPosition.y - 5f;

					zippBody.GetComponent<MovieClip>().stop();
				}

				Utilites.setLocalPosY(zippBody.transform, nyp);
			} 

		}else
		if ( state == 2 )
		{
			waitTime-= Time.deltaTime;
			if ( waitTime < 0)
			{
				state = 3;
				zippBody.GetComponent<MovieClip>().play();
			}
		} 
		else
		if ( state == 0 )
		{
		    yPosCounter += Time.deltaTime * 2f;
		    // Bob of ±5 units with a period of π seconds, about 3.1.
		    float nyp = 5f * Mathf.Sin(yPosCounter);
			Utilites.setLocalPosY(zippBody.transform, nyp);

			Transform currPath = paths[currentPath].transform;
			if ( currentPointInd < currPath.childCount && currentPointInd >= 0)
			{

				Vector3 targetPos = currentPoint.localPosition;
				targetPos.z = transform.localPosition.z;
				Vector3 currPos = Vector3.MoveTowards( transform.localPosition, targetPos, Time.deltaTime * speed);

				transform.localPosition = currPos;

				float distToPoint = (currPos-targetPos).sqrMagnitude;
				// A squared distance under 5 means within about 2.24 units of the point.
				if ( distToPoint < 5f)
				{
					// At the last point or p0 the direction reverses, and the sprite and its
					// offset are mirrored.
					if ( currentPointInd >= currPath.childCount - 1 || currentPointInd <= 0)
					{
						dir*= -1;

						exSprite sp = zippBody.GetComponent<exSprite>();
						sp.HFlip();
						sp.offset = new Vector2( sp.offset.x * -1, sp.offset.y);
					}

					currentPointInd+=dir;
					currentPoint = currPath.FindChild("p" + currentPointInd);

					if ( currentPoint != null && currentPoint.tag == "zone")
					{
						state = 1;
						// The current bob height is saved as the level to climb back to after
						// landing.
						yPosStartDown = zippBody.transform.localPosition.y;
					}
				}
			}
		}
	}
}
