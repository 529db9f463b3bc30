/*
 * On the k key or a TakeHiResShot call, renders this object's camera to PNG files under
 * c:/Screenshots, with the size and name chosen by the detected device, and hides the FPS text
 * during the capture.
 */
using System;
using System.IO;
using UnityEngine;

public class HiResScreenShotsMainMenu : MonoBehaviour
{
	private bool takeHiResShot = false;
	private int resWidth = 1136;
	private int resHeight = 640;

	/// <summary>
	/// Builds a PNG path one folder above the data path, made of "screen_", the width and height,
	/// and the current date and time.
	/// </summary>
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
		takeHiResShot |= Input.GetKeyDown ("k");
		if (takeHiResShot) {
			GameObject fps = GameObject.Find ("GUI Text FPS");
			if (fps != null)
				fps.SetActive (false);

			if (!Directory.Exists ("c:/Screenshots/"))
				Directory.CreateDirectory ("c:/Screenshots/");

			string tmpPath = "c:/Screenshots/SteampunkTower_iPhone_";
			if (Utilites.currentDevice == CurrentDevice.IPHONE5) {
				tmpPath = "c:/Screenshots/SteampunkTower_iPhone5_";
			} else if (Utilites.currentDevice == CurrentDevice.IPAD) {
				tmpPath = "c:/Screenshots/SteampunkTower_iPad_";
			} else if (Utilites.currentDevice == CurrentDevice.ANDROID_PHONE || Utilites.currentDevice == CurrentDevice.ANDROID_TAB) {
				tmpPath = "c:/Screenshots/SteampunkTower_Android_";
			}

			int i = 1;
			// Finds the first free index for the device prefix chosen above; for example, an
			// existing _1.png gives 2. That index is then used in the final file names.
			while (File.Exists (tmpPath + i + ".png"))
				i++;
			
			// IPHONE4 and IPHONE5 use a fixed 960x640 and 1136x640, and iPad writes two images
			// (1024x768 and 2048x1536) with the same index. Android uses the current screen size,
			// and any other device writes nothing.
			if (Utilites.currentDevice == CurrentDevice.IPHONE4)
				prepareScreenAndTakeScreenshot (960, 640, "c:/Screenshots/SteampunkTower_iPhone_" + i + ".png");
			else if (Utilites.currentDevice == CurrentDevice.IPHONE5)
				prepareScreenAndTakeScreenshot (1136, 640, "c:/Screenshots/SteampunkTower_iPhone5_" + i + ".png");
			else if (Utilites.currentDevice == CurrentDevice.IPAD) {
				prepareScreenAndTakeScreenshot (1024, 768, "c:/Screenshots/SteampunkTower_iPad_" + i + ".png");
				prepareScreenAndTakeScreenshot (2048, 1536, "c:/Screenshots/SteampunkTower_iPad4_" + i + ".png");
			}
			else if (Utilites.currentDevice == CurrentDevice.ANDROID_PHONE || Utilites.currentDevice == CurrentDevice.ANDROID_TAB)
				prepareScreenAndTakeScreenshot (Screen.width, Screen.height, "c:/Screenshots/SteampunkTower_Android_" + i + ".png");

			takeHiResShot = false;

			if (fps != null)
				fps.SetActive (true);
		}
	}

	private void prepareScreenAndTakeScreenshot (int width, int height, string fileName)
	{
		takeScreenShot (width, height, fileName);
	}

	/// <summary>
	/// Renders one frame into a texture of the requested size, so it need not match the screen,
	/// then reads it back, destroys both objects and saves it as PNG.
	/// </summary>
	private void takeScreenShot (int width, int height, string fileName)
	{
		resWidth = width;
		resHeight = height;

		RenderTexture rt = new RenderTexture (resWidth, resHeight, 24);
		this.camera.targetTexture = rt;
		Texture2D screenShot = new Texture2D (resWidth, resHeight, TextureFormat.RGB24, false);
		this.camera.Render ();
		RenderTexture.active = rt;
		screenShot.ReadPixels (new Rect (0, 0, resWidth, resHeight), 0, 0);
		this.camera.targetTexture = null;
		RenderTexture.active = null; // added to avoid errors
		UnityEngine.Object.Destroy (rt);
		byte[] bytes = screenShot.EncodeToPNG ();
		UnityEngine.Object.Destroy (screenShot);
		File.WriteAllBytes (fileName, bytes);
	}
}
