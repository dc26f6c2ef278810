/// <summary>
/// Named group whose IsFoldOut flag starts as true and can be changed later.
/// </summary>
public class BindGroup
{
	public string Name { get; private set; }

	public bool IsFoldOut { get; set; }

	public BindGroup(string name)
	{
		Name = name;
		IsFoldOut = true;
	}
}
