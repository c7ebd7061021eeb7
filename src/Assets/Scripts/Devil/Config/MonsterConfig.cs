using UnityEngine;
namespace Devildom {
    [System.Serializable]
    public class MonsterConfig
    {

        public string[] name;
        public double[] level;
        public int[] exp, coin, enemyIQType, enemySpeedType, map1index,
            map2index, map3index, map4index, map5index, map6index, map7index,
            map8index, map9index, map10index, bossType;

        public MonsterConfig()
        {
        }
        /// <summary>
        /// 速度类型 0 --慢 1--中 2--快 3--玩家的虚影速度
        /// </summary>
        /// <param name="bossType"></param>
        /// <param name="name"></param>
        /// <param name="level"></param>
        /// <param name="exp"></param>
        /// <param name="coin"></param>
        /// <param name="enemyIQType"></param>
        /// <param name="enemySpeedType"></param>
        /// <param name="map1index"></param>
        /// <param name="map2index"></param>
        /// <param name="map3index"></param>
        /// <param name="map4index"></param>
        /// <param name="map5index"></param>
        /// <param name="map6index"></param>
        /// <param name="map7index"></param>
        /// <param name="map8index"></param>
        /// <param name="map9index"></param>
        /// <param name="map10index"></param>
        public MonsterConfig(int[] bossType, string[] name, double[] level, int[] exp, int[] coin, 
            int[] enemyIQType, int[] enemySpeedType, int[] map1index, int[] map2index, int[] map3index, 
            int[] map4index, int[] map5index, int[] map6index, int[] map7index,
            int[] map8index, int[] map9index, int[] map10index)
        {
            this.bossType = bossType;
            this.enemySpeedType = enemySpeedType;
            this.enemyIQType = enemyIQType; 
            this.name = name;
            this.level = level;
            this.exp = exp;
            this.coin = coin;
            this.map1index = map1index;
            this.map2index = map2index;
            this.map3index = map3index;
            this.map4index = map4index;
            this.map5index = map5index;
            this.map6index = map6index;
            this.map7index = map7index;
            this.map8index = map8index;
            this.map9index = map9index;
            this.map10index = map10index;

        }
    }
}
