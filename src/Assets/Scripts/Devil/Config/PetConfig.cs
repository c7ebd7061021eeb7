using UnityEngine;
namespace Devildom
{
    [System.Serializable]
    public class PetConfig
    {
        public string[] petName, petDes;
        public PetConfig()
        {
            //nothing
        }
        /// <summary>
        /// 0--using 1--canBuy 2--unlocked 3--locked
        /// </summary>
        /// <param name="petName"></param>
        /// <param name="petDes"></param>
        public PetConfig(string[] petName, string[] petDes)
        {
            this.petName = petName;
            this.petDes = petDes;
        }
    }
}
