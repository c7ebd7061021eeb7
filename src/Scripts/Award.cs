namespace Devildom
{
	//复活炸弹炸死的怪给的经验
	public class Award
	{
		public int exp;
	}
}
