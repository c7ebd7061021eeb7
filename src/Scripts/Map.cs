namespace Devildom
{
	//一个房间的配置：x[0],y[0]为房间大小，其余为障碍物离通道的距离
	public class Map
	{
		public int[] x;
		public int[] y;
	}
}
