using UnityEngine;

// A challenge on the challenge tower's panel: a locked one shows its lock over a greyed tower.
public class ChallengeButton : MonoBehaviour
{
	public GameObject lockIcon;

	public void setLock(bool locked)
	{
		lockIcon.SetActive(locked);
		float c = locked ? 0.5f : 1f;
		exSprite tower = transform.FindChild("tower").GetComponent<exSprite>();
		tower.color = new Color(c, c, c, tower.color.a);
	}
}
