// A world object the generator places along the street (signs and the like)
public class GeneratedObject : GameEntity
{
	public override void Create()
	{
		base.Create();
		The.world.generatedObjects.Add(this);
	}

	public override void Kill()
	{
		base.Kill();
		The.world.generatedObjects.Remove(this);
	}
}
