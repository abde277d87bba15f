/// <summary>
/// Empty class whose only member is a public parameterless constructor.
/// </summary>
class Lock
{
	public Lock()
	{
	}
}
