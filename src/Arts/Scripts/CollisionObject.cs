using System.Collections.Generic;

// A MovieClip that can be hit: its circles (collideRadiuses) are what bullets and the pointer touch.
public class CollisionObject : MovieClip
{
	public List<CollideRadius> collideRadiuses = new List<CollideRadius> ();

	public exSprite sp { get { return getSp (); } }

	// sensor circles count only when asked for
	public bool collisionToRadius (float x, float y, float radius = 0, bool includeSensor = false)
	{
		foreach (CollideRadius cr in collideRadiuses) {
			if ((includeSensor || !cr.isSensor) && cr.overlap2 (x, y, radius)) {
				return true;
			}
		}
		return false;
	}
}
