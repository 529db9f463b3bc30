/*
 * Shared static state and helpers: device and platform flags, level and rank totals, menu flags, a
 * shuffled music order, and math, random, colour and transform utilities. initialize reads
 * Application.platform once to set currentPlatform, then sets the sleep timeout and frame rate and
 * shuffles musicSequence. Later calls do nothing. Most helpers are small stand-alone operations on
 * Unity transforms and sprite and text components from the sprite library in use. setScale and
 * setRenderer walk a transform's children recursively.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public static class Utilites {

    /// <summary>
    /// Candidate values for cameraSize, per screen class.
    /// </summary>
    public const float cameraSizeIPad = 384;
    public const float cameraSizeIPhone = 342;
    public const float cameraSizeIPhone5 = 320;

    public static bool isUserUnderAge = false;

    public static bool isDebug = false;

    public static CurrentDevice currentDevice = CurrentDevice.ANDROID_TAB;

    public static CurrentAndroidBuild CURRENT_ANDROID_BUILD = CurrentAndroidBuild.ROWGPLAY;

    public static int TOTAL_LEVELS_ALL = 20;
    public static int TOTAL_LEVELS_CHALLENGE = 11;
    public static int TOTAL_RANKS = 14;

    public static bool showUpgradeMenu = false;
    public static bool showGameComplete = false;
    public static bool showSelectLevel = false;

    /// <summary>
    /// Play order of music tracks; musicIndex points into it and initialize shuffles it once.
    /// </summary>
    public static int[] musicSequence = {1, 2, 3};
    public static int musicIndex = 0;

    public static float PI2 = Mathf.PI*2;
    /// <summary>
    /// Despite the names, DEG_TO_RAD holds degrees per radian, about 57.3, and RAD_TO_DEG holds
    /// radians per degree. directionFromAngle divides by DEG_TO_RAD to turn degrees into radians.
    /// </summary>
    public static float DEG_TO_RAD = 360 / PI2;
    public static float RAD_TO_DEG = PI2 / 360;

    public static Vector3 ZERO_POINT = Vector3.zero;

    /// <summary>
    /// Logs an analytics event and saves the flag, so the event is sent at most once per save. With
    /// no save loaded, it does nothing.
    /// </summary>
    public static void onUserBoughtSomething() {
        if (Saves.curSaves != null && Saves.curSaves.userHasBoughtSomething == false) {
            FlurryManagerMy.logEvent("uniquePayingUser");
            Saves.curSaves.userHasBoughtSomething = true;
            Saves.save();
        }
    }

    /// <summary>
    /// True for the two iPhone sizes and for Android phones.
    /// </summary>
    public static bool isPhone { get { return currentDevice == CurrentDevice.IPHONE || currentDevice == CurrentDevice.IPHONE5 || currentDevice == CurrentDevice.ANDROID_PHONE; } }

    public static CurrentPlatform currentPlatform = CurrentPlatform.STANDALONE_AND_EDITOR;

    public static bool isTouchDevice { get { return currentPlatform == CurrentPlatform.IOS || currentPlatform == CurrentPlatform.ANDROID; } }


    public static bool isLowDevice() {
        return false;
    }
    
    public static bool isOSX() {
        return UnityEngine.Application.platform == RuntimePlatform.OSXPlayer
        || UnityEngine.Application.platform == RuntimePlatform.OSXEditor;
    }
    
    public static bool isEditor() {
        return UnityEngine.Application.platform == RuntimePlatform.WindowsEditor || 
            UnityEngine.Application.platform == RuntimePlatform.OSXEditor;
    }    
	public static void initializeAndroid() {
	}

    /// <summary>
    /// Makes initialize run its body once per process.
    /// </summary>
    static bool initialized = false;

    public static void initialize() {

        if (initialized) return;

        // A platform not listed here leaves currentPlatform at its earlier value,
        // STANDALONE_AND_EDITOR by default.
        if (UnityEngine.Application.platform == RuntimePlatform.WindowsWebPlayer
        || UnityEngine.Application.platform == RuntimePlatform.OSXWebPlayer) {
            currentPlatform = CurrentPlatform.WEB;
        }
        else if (UnityEngine.Application.platform == RuntimePlatform.WindowsPlayer
        || UnityEngine.Application.platform == RuntimePlatform.OSXPlayer
        || UnityEngine.Application.platform == RuntimePlatform.WindowsEditor
        || UnityEngine.Application.platform == RuntimePlatform.OSXEditor) {
            currentPlatform = CurrentPlatform.STANDALONE_AND_EDITOR;
        }
        else if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer) {
            currentPlatform = CurrentPlatform.IOS;
        }
        else if (UnityEngine.Application.platform == RuntimePlatform.Android) {
            currentPlatform = CurrentPlatform.ANDROID;
        }

		ScreenSleepTimeout.setSleepTimeout(60, true);

        UnityEngine.Application.targetFrameRate = 60;

        if (!initialized) {
            initialized = true;
            // Twenty swaps of index 1 with a random index from 0 to 2, since randomInt's upper
            // bound is exclusive. Slots 0 and 2 change only by trading with slot 1.
            for (int i = 0; i < 20; i++) {
                var rand = randomInt(0, 3);
                int t = musicSequence[1];
                musicSequence[1] = musicSequence[rand];
                musicSequence[rand] = t;
            }
        }
    }

    public static float cameraSize = Utilites.cameraSizeIPad;

    /// <summary>
    /// Scales a sprite hierarchy in place by multiplying local positions, sprite and text scales,
    /// sprite offsets and box collider size and centre. The transform's localScale is left alone.
    /// Children with a sprite are handled recursively. Text children get their position and scale
    /// adjusted but are not descended into, and children with neither component are skipped along
    /// with their subtrees.
    /// </summary>
    public static void setScale(this Transform transform, Vector2 scale) {
        for (int i = 0; i < transform.childCount; i++) {
            Transform child = transform.GetChild(i);
            var sp = child.GetComponent<exSprite>();
            if (sp != null) {
                setScale(sp.transform, scale);
                continue;
            }
            var txt = child.GetComponent<exSpriteFont>();
            if (txt != null) {
                Vector3 pos = txt.transform.localPosition;
                pos.x *= scale.x;
                pos.y *= scale.y;
                txt.transform.localPosition = pos;

                Vector2 newScale = txt.scale;
                newScale.x *= scale.x;
                newScale.y *= scale.y;
                txt.scale = newScale;
            }
        }
        var sp1 = transform.GetComponent<exSprite>();
        if (sp1 != null) {
            Vector3 pos = sp1.transform.localPosition;
            pos.x *= scale.x;
            pos.y *= scale.y;
            sp1.transform.localPosition = pos;

            Vector2 newScale = sp1.scale;
            newScale.x *= scale.x;
            newScale.y *= scale.y;
            sp1.scale = newScale;

            if (sp1.offset.x != 0 || sp1.offset.y != 0) {
                var newOff = sp1.offset;
                newOff.x *= scale.x;
                newOff.y *= scale.y;
                sp1.offset = newOff;
            }

            var box = sp1.transform.GetComponent<BoxCollider>();
            if (box != null) {
                Vector3 s = box.size;
                s.x *= scale.x;
                s.y *= scale.y;
                box.size = s;

                pos = box.center;
                pos.x *= scale.x;
                pos.y *= scale.y;
                box.center = pos;
            }
        }
    }

    /// <summary>
    /// Keeps the RGB of both gradient ends of the font and replaces only their alpha.
    /// </summary>
    public static void setAlphaColor(exSpriteFont font, float a) {

        font.topColor = new Color(font.topColor.r, font.topColor.g, font.topColor.b, a);
        font.botColor = new Color(font.botColor.r, font.botColor.g, font.botColor.b, a);
    }

    public static void setColor(exSpriteFont font, Color color) {
        font.topColor = color;
        font.botColor = color;
    }

    /// <summary>
    /// Coroutine that raises alpha from its current value to 1 in 0.05 s steps. The step size is (1
    /// − alpha)/timeSec·0.05, so from 0 over 0.2 s it takes four steps of 0.25. It then sets alpha
    /// to exactly 1 and calls onComplete if one is given. If alpha is already 1, it sets it and
    /// calls back at once.
    /// </summary>
    public static IEnumerator showSprite(exSprite sp, float timeSec, Action onComplete) {

        sp.renderer.enabled = true;
        float alpha = sp.color.a;
        float da = (1-alpha)/timeSec*0.05f;
        while (alpha < 1f) {
            sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, alpha);
            alpha += da;
            yield return new WaitForSeconds(0.05f);
        }
        sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, 1f);
        
        if (onComplete != null)
            onComplete();
    }

    /// <summary>
    /// Mirror of showSprite: alpha falls by alpha/timeSec·0.05 every 0.05 s until it reaches 0 or
    /// below, and then the renderer is disabled. The last colour written may still be slightly
    /// above 0, because the loop sets the colour before subtracting.
    /// </summary>
    public static IEnumerator hideSprite(exSprite sp, float timeSec, Action onComplete) {
        float alpha = sp.color.a;
        float da = alpha / timeSec * 0.05f;
        while (alpha > 0f) {
            sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, alpha);
            alpha -= da;
            yield return new WaitForSeconds(0.05f);
        }

        sp.renderer.enabled = false;
        if (onComplete != null)
            onComplete();        
    }

    /// <summary>
    /// Sets the world rotation, not the local rotation, keeping the x and y angles.
    /// </summary>
    public static void setRotationZ(Transform t, float z) {
        t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y, z);
    }

    public static void setLocalPosZ(this Transform t, float z) {
        t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z);
    }

    public static void setLocalPosY(this Transform t, float y) {
        t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);
    }

    public static void setLocalPosX(this Transform t, float x) {
        t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
    }

    public static void setLocalPosXY(this Transform t, float x, float y) {
        t.localPosition = new Vector3(x, y, t.localPosition.z);
    }

    public static void addLocalPosXY(Transform t, float x, float y) {
        Vector3 pos = t.localPosition;
        pos.x += x;
        pos.y += y;
        t.localPosition = pos;
    }

    public static void setPosX(Transform t, float x) {
        t.position = new Vector3(x, t.position.y, t.position.z);
    }

    public static void setPosZ(Transform t, float z) {
        t.position = new Vector3(t.position.x, t.position.y, z);
    }

    public static void flipLocalX(Transform t) {
        Vector3 pos = t.localPosition;
        pos.x *= -1;
        t.localPosition = pos;
    }

    /// <summary>
    /// Enables or disables the renderer on this transform and on every descendant; nodes without a
    /// renderer are skipped but still searched.
    /// </summary>
    public static void setRenderer(Transform t, bool v) {
        if (t.renderer != null)
            t.renderer.enabled = v;
        for (int i = 0; i < t.childCount; i++) {
            setRenderer(t.GetChild(i), v);
        }
    }

    public static bool randBool() {
        return (Random.Range(0f, 1f) > 0.5f);
    }

	/// <summary>
	/// Both bounds are truncated to int, and Unity's int Range excludes the upper bound, so
	/// randomInt(0, 3) returns 0, 1 or 2. Equal bounds return that value directly.
	/// </summary>
	public static int randomInt(float fr, float to) {
		if (fr == to) {
			return (int) fr;
		}
		return Random.Range((int) fr, (int) to);
	}

	public static float randomNumber(float fr, float to) {
		if (fr == to) {
			return fr;
		}
		return Random.Range(fr, to);
	}

    public static bool inRange(float val, float minValue, float maxValue) {
        return val >= minValue && val <= maxValue;
    }

    public static float clamp(float val, float minValue, float maxValue) {
        if (val < minValue) val = minValue;
        if (val > maxValue) val = maxValue;
        return val;
    }

    /// <summary>
    /// The bounds are floats but are truncated when applied, so clamp(5, 0, 3.7f) returns 3.
    /// </summary>
    public static int clamp(int val, float minValue, float maxValue) {
        if (val < minValue) val = (int)minValue;
        if (val > maxValue) val = (int)maxValue;
        return val;
    }

    /// <summary>
    /// Rounds the local x and y to whole units and rounds the sprite offset too. For a sprite
    /// centred horizontally with odd width, x gets an extra 0.5, so its edges fall on whole units.
    /// A vertically centred sprite with odd height gets the same on y.
    /// </summary>
    public static void roundPosition(Transform t) {
        float x = Mathf.Round(t.localPosition.x);
        float y = Mathf.Round(t.localPosition.y);
        var sp1 = t.GetComponent<exSprite>();
        if (sp1 != null) {
            sp1.offset = new Vector2(Mathf.Round(sp1.offset.x), Mathf.Round(sp1.offset.y));
            if (sp1.anchor == exPlane.Anchor.MiddleCenter || sp1.anchor == exPlane.Anchor.BottomCenter || sp1.anchor == exPlane.Anchor.TopCenter) {
                if (sp1.width%2 == 1) {
                    x += 0.5f;
                }
            }
            if (sp1.anchor == exPlane.Anchor.MiddleCenter || sp1.anchor == exPlane.Anchor.MiddleLeft || sp1.anchor == exPlane.Anchor.MiddleRight) {
                if (sp1.height % 2 == 1) {
                    y += 0.5f;
                }
            }
        }
        setLocalPosXY(t, x, y);
    }

    /// <summary>
    /// Writes rows from the highest index down, so row 0 appears as the last line, with each value
    /// followed by a comma and a space.
    /// </summary>
    public static string arrToString(int[,] arr) {
        string t = string.Empty;
        for (int y = arr.GetLength(0) - 1; y >= 0; y--) {
            for (int x = 0; x < arr.GetLength(1); x++) {
                t += arr[y, x] + ", ";
            }
            t += "\r\n";
        }
        return t;
    }

    public static void hideObject(Transform ob) {
        ob.renderer.enabled = false;
    }

    public static float DistBetweenPoints(float x1, float y1, float x2, float y2) {
        float a = x1 - x2;
        float b = y1 - y2;
        return Mathf.Sqrt(a * a + b * b);
    }

    public static float AngleBetweenPoints(Vector3 point1, Vector3 point2) {
        return AngleBetweenPoints3(point1.x, point1.y, point2.x, point2.y);
    }

    public static float AngleBetweenPoints2(Vector3 point1, float x2, float y2) {
        return AngleBetweenPoints3(point1.x, point1.y, x2, y2);
    }

    /// <summary>
    /// Angle in degrees, from −180 to 180, of the vector from point 2 to point 1. For point 1 at
    /// (0,1) and point 2 at (0,0) it gives atan2(1, 0) = 90.
    /// </summary>
    public static float AngleBetweenPoints3(float x1, float y1, float x2, float y2) {
        float a = x1 - x2;
        float b = y1 - y2;
        return (Mathf.Atan2(b, a))/(Mathf.PI)*180;
    }

    /// <summary>
    /// Takes degrees and returns a unit vector in the xy plane; 90 gives about (0, 1, 0).
    /// </summary>
    public static Vector3 directionFromAngle(float angle) {
        angle /= DEG_TO_RAD;
        return new Vector3(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    /// <summary>
    /// Expects 0 to 15; any other value is outside the string's range.
    /// </summary>
    static char GetHex(int ind) {
        string hex = "0123456789ABCDEF";
        return hex[ind];
    }

    /// <summary>
    /// Only the digits and uppercase A to F are mapped; every other character, including lowercase
    /// letters, counts as 0.
    /// </summary>
    static int HexToInt(char hexChar) {
        int ret = 0;
        switch (hexChar) {
            case '0':
                ret = 0;
                break;
            case '1':
                ret = 1;
                break;
            case '2':
                ret = 2;
                break;
            case '3':
                ret = 3;
                break;
            case '4':
                ret = 4;
                break;
            case '5':
                ret = 5;
                break;
            case '6':
                ret = 6;
                break;
            case '7':
                ret = 7;
                break;
            case '8':
                ret = 8;
                break;
            case '9':
                ret = 9;
                break;
            case 'A':
                ret = 10;
                break;
            case 'B':
                ret = 11;
                break;
            case 'C':
                ret = 12;
                break;
            case 'D':
                ret = 13;
                break;
            case 'E':
                ret = 14;
                break;
            case 'F':
                ret = 15;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Each channel is scaled to 0 to 255 and split into two hex digits by /16 and %16, with no
    /// leading '#'. A red of 1 gives 255, which gives "FF".
    /// </summary>
    public static string RGBToHex(Color color) {
        float r = Mathf.Round(color.r * 255);
        float g = Mathf.Round(color.g * 255);
        float b = Mathf.Round(color.b * 255);
        char c1 = GetHex(Mathf.FloorToInt(r / 16));
        char c2 = GetHex(Mathf.RoundToInt(r % 16));
        char c3 = GetHex(Mathf.FloorToInt(g / 16));
        char c4 = GetHex(Mathf.RoundToInt(g % 16));
        char c5 = GetHex(Mathf.FloorToInt(b / 16));
        char c6 = GetHex(Mathf.RoundToInt(b % 16));
        return string.Empty + c1 + c2 + c3 + c4 + c5 + c6;
    }

    /// <summary>
    /// Reads the first six characters as RRGGBB with no leading '#', and always returns alpha 1.
    /// For example, "FF8000" gives r = 1, g = 128/255 and b = 0.
    /// </summary>
    public static Color HexToRGB(string color) {
        float r = (HexToInt(color[1]) + HexToInt(color[0]) * 16) / 255f;
        float g = (HexToInt(color[3]) + HexToInt(color[2]) * 16) / 255f;
        float b = (HexToInt(color[5]) + HexToInt(color[4]) * 16) / 255f;
        return new Color { r = r, g = g, b = b, a = 1 };
    }

    /// <summary>
    /// Moves the transform's x and y scale into the sprite's own scale and resets localScale to 1;
    /// any z scale is dropped.
    /// </summary>
    public static void resetScaleToEx2D(exSprite sp) {
        Vector3 s = sp.transform.localScale;
        Vector2 v = new Vector2(s.x, s.y);
        sp.scale = v;
        sp.transform.localScale = new Vector3(1, 1, 1);
    }
}
