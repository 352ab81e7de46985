/// <summary>
/// A BundleRequirer adding nothing but an empty constructor.
/// </summary>
public class SceneController : BundleRequirer
{
	public SceneController()
	{
	}
}
