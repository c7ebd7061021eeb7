namespace Devildom
{
	public class Trap : MapItemFather
	{
	}
}
