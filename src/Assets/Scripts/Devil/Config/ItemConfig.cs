using UnityEngine;
namespace Devildom {
    [System.Serializable]
    public class ItemConfig
    {
        public string[] defenseName, foodName, ringName;
        public int[] foodRate,  itemRate;
        public int[][] chestRate, chestItem;
        public string[][] weaponName;

        public ItemConfig()
        {
            //nothing
        }
        /// <summary>
        /// 0--use(装备已装备) 1--Could use(掉落的装备，包) 2--couldn't use 3--old information(已经不用的掉落装备)
        /// </summary>
        /// <param name="ringName"></param>
        /// <param name="itemRate"></param>
        /// <param name="chestRate"></param>
        /// <param name="chestItem"></param>
        /// <param name="weaponName"></param>
        /// <param name="defenseName"></param>
        /// <param name="foodName"></param>
        /// <param name="weaponRate"></param>
        /// <param name="ringRate"></param>
        /// <param name="foodRate"></param>
        public ItemConfig(string[] ringName, int[] itemRate, int[][] chestRate, int[][] chestItem, string[][] weaponName, string[] defenseName, string[] foodName, int[] weaponRate, int[] ringRate, int[] foodRate)
        {
            this.ringName = ringName;
            this.weaponName = weaponName;
            this.defenseName = defenseName;
            this.foodName = foodName;
            this.foodRate = foodRate;       
            this.itemRate = itemRate;
            this.chestRate = chestRate;
            this.chestItem = chestItem;
        }
    }
}
