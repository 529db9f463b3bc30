/*
 * On the k key or a TakeHiResShot call, renders this object's camera into an off-screen texture
 * and saves JPG files. Each request writes two numbered 1600x900 images that share one index: the
 * first with the HUD, the second with the side panels and AutoRemoveText objects hidden. The speed
 * and FPS widgets are hidden for both shots and restored afterwards.
 */
using System;
using System.IO;
using UnityEngine;

public class HiResScreenShots : MonoBehaviour
{
	private bool takeHiResShot = false;
	private int resWidth = 1136;
	private int resHeight = 640;

	public static string ScreenShotName (int width, int height)
	{
		return string.Format ("{0}/../screen_{1}x{2}_{3}.png", 
                             Application.dataPath, 
                             width, height, 
                             System.DateTime.Now.ToString ("yyyy-MM-dd_HH-mm-ss"));
	}

	public void TakeHiResShot ()
	{
		takeHiResShot = true;
	}

	void LateUpdate ()
	{
		// Using |= keeps a pending TakeHiResShot request; the flag is cleared only after both
		// shots are written.
		takeHiResShot |= Input.GetKeyDown ("k");
		if (takeHiResShot) {

			Level level = GetComponent<Level> ();
			// GameObject.Find returns only active objects, so a widget that is missing or already
			// hidden comes back null and is skipped, both here and on restore.
			GameObject[] speedAndFps = { GameObject.Find ("txtSpeedGame"), GameObject.Find ("btSlow"), GameObject.Find ("btFast"), GameObject.Find ("txtFPS") };
			foreach (GameObject go in speedAndFps)
				if (go != null)
					go.SetActive (false);

			string prefix = "c:/Screenshots/";
			if (Utilites.isOSX ())
				prefix = Application.dataPath + "/Screenshots/";

			if (!Directory.Exists (prefix))
				Directory.CreateDirectory (prefix);

			string tmpPath = "c:/Screenshots/SteampunkTower_iPhone_";
			if (Utilites.currentDevice == CurrentDevice.IPHONE5) {
				tmpPath = "c:/Screenshots/SteampunkTower_iPhone5_";
			} else if (Utilites.currentDevice == CurrentDevice.IPAD) {
				tmpPath = "c:/Screenshots/SteampunkTower_iPad_";
			} else if (Utilites.currentDevice == CurrentDevice.ANDROID_PHONE || Utilites.currentDevice == CurrentDevice.ANDROID_TAB) {
				tmpPath = "c:/Screenshots/SteampunkTower_Android_800x480_";
			}

			int i = 1;
			// The index starts at 1 and counts up until the with-GUI name is free, so existing
			// files _1 and _2 give _3.
			tmpPath = prefix + "SteampunkTower_PC_1600x900_" + i + ".jpg";

			while (File.Exists (tmpPath)) {
				i++;
				tmpPath = prefix + "SteampunkTower_PC_1600x900_" + i + ".jpg";
			}

			takeScreenShot (1600, 900, tmpPath);

			level.panelLeft.gameObject.SetActive (false);
			level.panelRight.gameObject.SetActive (false);
			AutoRemoveText[] txts = GameObject.FindObjectsOfType<AutoRemoveText> ();
			for (int j = 0; j < txts.Length; j++) {
				txts [j].gameObject.SetActive (false);
			}

			tmpPath = prefix + "SteampunkTower_PC_1600x900_No_GUI_" + i + ".jpg";
			takeScreenShot (1600, 900, tmpPath);

			level.panelLeft.gameObject.SetActive (true);
			level.panelRight.gameObject.SetActive (true);

			takeHiResShot = false;

			foreach (GameObject go in speedAndFps)
				if (go != null)
					go.SetActive (true);
		}
	}

	/// <summary>
	/// Pins the HUD for a chosen camera size. The wave icons keep their gap to the level's left
	/// bound, and the panels and corner glows have their auto-positioning turned off and are placed
	/// at ±leftX. The camera size, container height, wave icons and components are put back after
	/// the shot.
	/// </summary>
	private void prepareScreenAndTakeScreenshot (int leftX, Level level, float cameraSize, float mainContY, int width, int height, string fileName)
	{
		float prevCamSize = level.camera.orthographicSize;
		float mainConY = level.mainContainer.localPosition.y;

		float targetX1 = level.waveIconLeft.transform.localPosition.x;
		float targetX2 = level.waveIconRight.transform.localPosition.x;
		float realLeftBoard = level.leftBound.x;

		// offset1 is the icon's distance from the left bound; with the bound at -10 and the icon
		// at -8, it is -2, so the icon moves to leftX + 2. The right icon mirrors this against
		// -leftX.
		float offset1 = realLeftBoard - targetX1;
		float offset2 = -realLeftBoard - targetX2;

		level.waveIconLeft.transform.setLocalPosX (leftX - offset1);
		level.waveIconRight.transform.setLocalPosX (-leftX - offset2);
		level.camera.orthographicSize = cameraSize;

		float newTopBound = Camera.main.ScreenToWorldPoint (new Vector2 (0, Screen.height)).y;
		level.mainContainer.setLocalPosY (mainContY);
		level.panelLeft.GetComponent<exViewportPosition> ().enabled = false;
		level.panelRight.transform.parent.GetComponent<exViewportPosition> ().enabled = false;
		level.panelLeft.setLocalPosXY (leftX, cameraSize);
		level.panelRight.transform.parent.setLocalPosXY (-leftX, cameraSize);

		level.tower.cornerLeftGlow.GetComponent<exScreenPosition> ().enabled = false;
		level.tower.cornerRightGlow.GetComponent<exScreenPosition> ().enabled = false;
		level.tower.cornerLeftGlow.transform.setLocalPosXY (leftX, -cameraSize);
		level.tower.cornerRightGlow.transform.setLocalPosXY (-leftX, -cameraSize);

		Achivements.instance.gameObject.SetActive (false);
		level.unitInfoPanel.transform.setLocalPosY (-newTopBound);

		takeScreenShot (width, height, fileName);

		Achivements.instance.gameObject.SetActive (true);
		level.panelLeft.GetComponent<exViewportPosition> ().enabled = true;
		level.panelRight.transform.parent.GetComponent<exViewportPosition> ().enabled = true;

		level.tower.cornerLeftGlow.GetComponent<exScreenPosition> ().enabled = true;
		level.tower.cornerRightGlow.GetComponent<exScreenPosition> ().enabled = true;

		level.camera.orthographicSize = prevCamSize;
		level.mainContainer.setLocalPosY (mainConY);
		level.waveIconLeft.transform.setLocalPosX (targetX1);
		level.waveIconRight.transform.setLocalPosX (targetX2);
	}

	/// <summary>
	/// Renders one frame straight into a texture of the requested size, so the image does not
	/// depend on the window size, then reads it back, destroys both objects and writes a JPG.
	/// </summary>
	private void takeScreenShot (int width, int height, string fileName)
	{
		resWidth = width;
		resHeight = height;

		RenderTexture rt = new RenderTexture (resWidth, resHeight, 24);
		this.camera.targetTexture = rt;
		Texture2D screenShot = new Texture2D (resWidth, resHeight, TextureFormat.RGB24, false);
		this.camera.Render ();
		// ReadPixels reads from RenderTexture.active, so the texture must be active before the
		// read.
		RenderTexture.active = rt;
		screenShot.ReadPixels (new Rect (0, 0, resWidth, resHeight), 0, 0);
		this.camera.targetTexture = null;
		RenderTexture.active = null; // added to avoid errors
		UnityEngine.Object.Destroy (rt);
		byte[] bytes = screenShot.EncodeToJPG ();
		UnityEngine.Object.Destroy (screenShot);
		File.WriteAllBytes (fileName, bytes);
	}
}
