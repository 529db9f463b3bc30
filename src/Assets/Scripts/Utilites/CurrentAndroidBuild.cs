// The Android store the build is made for.
public enum CurrentAndroidBuild
{
	ROWGPLAY
}
