/// <summary>
/// Plain class with two empty methods; Unity does not call them.
/// </summary>
public class WorminiBouncini
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
