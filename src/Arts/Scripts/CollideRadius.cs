// A circle carried by a CollisionObject: x, y from the owner's position, x mirrored when the owner faces left.
public class CollideRadius : CollideCircle
{
	public CollisionObject owner;
	public bool isSensor;

	public CollideRadius (CollisionObject owner, float x, float y, float radius, bool isSensor) : base (x, y, radius)
	{
		this.owner = owner;
		this.isSensor = isSensor;
	}

	public override float centerX { get { return owner.x + x * owner.scaleX; } }
	public override float centerY { get { return owner.y + y; } }
}
