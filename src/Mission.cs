/// <summary>
/// A mission's number paired with the name of its scene.
/// </summary>
public class Mission
{
	public int Id;
	public string Scene;

	public Mission (int id, string scene)
	{
		Id = id;
		Scene = scene;
	}
}
