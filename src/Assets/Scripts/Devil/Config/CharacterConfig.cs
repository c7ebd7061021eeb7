using UnityEngine;
namespace Devildom {
    [System.Serializable]
    public class CharacterConfig
    {
        public int[] unlock, price, priceDanDian, shopPriceDanDian, shopPrice, shopAdd;
        public string[] name, skill, skillDes;
        public int[] hp, attack, defense, hpPotential, attackPotential, defensePotential;

        public CharacterConfig()
        {
            //nothing
        }
        /// <summary>
        /// 0--Game Start 1--using 2--unlocked 3--locked
        /// </summary>
        /// <param name="unlock"></param>
        /// <param name="price"></param>
        /// <param name="priceDanDian">Price dan dian.</param>
        /// <param name="shopPriceDanDian">Shop price dan dian.</param>
        /// <param name="shopPrice">Shop price.</param>
        /// <param name="shopAdd">Shop add.</param>
        /// <param name="name">Name.</param>
        /// <param name="skill">Skill.</param>
        /// <param name="skillDes">Skill des.</param>
        /// <param name="hp">Hp.</param>
        /// <param name="attack">Attack.</param>
        /// <param name="defense">Defense.</param>
        /// <param name="hpPotential">Hp potential.</param>
        /// <param name="attackPotential">Attack potential.</param>
        /// <param name="defensePotential">Defense potential.</param>
        public CharacterConfig(int[] unlock, int[] price, int[] priceDanDian, int[] shopPriceDanDian, int[] shopPrice, int[] shopAdd, string[] name, string[] skill, string[] skillDes, int[] hp, int[] attack, int[] defense, int[] hpPotential,
            int[] attackPotential, int[] defensePotential) {
            this.unlock = unlock;
            this.priceDanDian = priceDanDian;
            this.shopPriceDanDian = shopPriceDanDian;
            this.shopPrice = shopPrice;
            this.shopAdd = shopAdd;
            this.price = price;
            this.name = name;
            this.skill = skill;
            this.skillDes = skillDes;
            this.hp = hp;
            this.attack = attack;
            this.defense = defense;
            this.defensePotential = defensePotential;
            this.attackPotential = attackPotential;
            this.hpPotential = hpPotential;

        }

    }
}
