using UnityEngine;

namespace Devildom {
    public class DataConst
    {
        //大地图行
        public static int ROWS = 23;
        //大地图列
        public static int COLS = 33;
        //走一步的大小
        public static int ONE_STEP = 48;
        public static int TUNING_BY_PIVOT = 24;
        //障碍物危险来临提示次数
        public static int Obtical_Attack_Times = 1;
        //角色个数
        public static int CharacterNum = 8;
        //血药价格系数
        public static int Hp_Num = 6;
        //墙大小   
        public static int Wall_Min_Small = 6;
        public static int Wall_Max_Small = 8;
        public static int Wall_Min = 40;
        public static int Wall_Max = 50;
        //血瓶提高潜能值
        public static int Potential_Hp = 10;
        //防具提高潜能值
        public static int Potential_Def = 1;
        //武器提高潜能值
        public static int Potential_Att = 3;

        /// 怪物初始 ///

        //怪物生命
        public static int Monster_Hp = 38;
        //怪物攻击
        public static int Monster_Att = 19;
        
        //怪物防御
        public static int Monster_Def = 5;

        //获取道具数量
        public static int Item_Num = 10;
        //获取怪物等级数量
        public static int Monster_Num = 18;

        //获取Boss数量
        public static int Boss_Num = 9;
        //获取宝箱数量
        public static int Chest_Num = 4;
        //角色暴击概率
        public static int Hard_Attack_Rate = 40;
        //角色闪避概率
        public static int Avoid_Attack_Rate = 35;
        //暴击文字提示
        public static string Hard_Attack_Des = "暴击";
        //闪避文字提示
        public static string Avoid_Attack_Des = "闪避";
        //吸血文字信息
        public static string Add_Hp_Des = "吸血";
        //获取金币文字信息
        public static string Add_Gold_Des = "获取金币+50%";
        //发现宝藏文字信息
        public static string Find_Item_Des = "善于发现宝藏";
        //不容易被怪物追赶文字信息
        public static string Shadow_Des = "不容易被怪物追赶";
        //攻击必中文字信息
        public static string Attack_No_Miss = "攻击必中";
        //不会被暴击文字信息
        public static string Avoid_Hard_Attack = "不会被暴击";
        
        public static int Weapon_Increase = 3;
        public static int Weapon_Base1 = 3;
        public static int Weapon_Base2 = 21;
        public static int Weapon_Base34 = 3;
        public static int Weapon_Base56 = 21;
        public static int Defense_Increase = 2;
        public static int Defense_Base1 = 5;
        public static int Defense_Base2 = 13;
        public static int Defense_Base3 = 26;
        public static int Defense_Base4 = 34;
        public static int Chest_By_Level = 20;
        public static int Gold_Little_Min = 10;
        public static int Gold_Little_Max = 30;
        public static int Gold_Middle_Min = 60;
        public static int Gold_Middle_Max = 150;
        public static int Gold_Large_Min = 500;
        public static int Gold_Large_Max = 700;
        public static int Diamond_Little_Min = 1;
        public static int Diamond_Little_Max = 1;
        public static int Diamond_Middle_Min = 2;
        public static int Diamond_Middle_Max = 2;
        public static int Diamond_Large_Min = 3;
        public static int Diamond_Large_Max = 4;
        public static int Exp_Up_Num = 18;

        public static int Daily_Diamond = 5;
        public static int Money_In_Box = 8;
        public static int Little_Gold_Rate = 95;
        public static int Little_Diamond_Rate = 100;
        public static int Little_Gold_Rate_Dandian = 80;
        public static int Little_Diamond_Rate_Dandian = 100;
        public static float Get_Hp = 0.15f;
        public static int Wall_Monster_Min = 3;
        public static int Wall_Monster_Max = 5;
        public static int Wall_Bomb_Min = 2;
        public static int Wall_Bomb_Max = 4;
        public static float Mystery_Up = 0.02f;
        public static float Mystery_Down = 0.02f;
        public static int Mystery_Sight_Step = 15;
        public static int Mystery_Good = 5;
        public static int Mystery_AddHp = 5;
        public static int Mystery_AddPotential = 100;
        public static int Mystery_Sight = 20;
        public static int Mystery_LoseHp = 50;
        public static int Mystery_LosePotentia = 100;
        public static int ZhaDan_Ban = 15;
        public static int ZhaDan_Ban_Num = 10;
        public static int Mystery_Ban = 15;
        public static int Mystery_Ban_Num = 7;
        public static int Trap_Ban = 10;
        public static int Trap_Ban_Num = 10;
        public static int Banzi_Rate = 30;
        public static int Amount_Diomand_Small = 100;
        public static int Amount_Diomand_Middle = 230;
        public static int Amount_Diomand_Large = 500;
        public static int Amount_Gold_Small = 20000;
        public static int Amount_Gold_Middle = 50000;
        public static int Amount_Gold_Large = 120000;
        public static int Pet_Price = 110;
        //大额金币占比
        public static int Pet_Big_Gold_Rate = 6;

        public static int Pet_Small_Gold_Rate = 4;
        //宝箱增加装备概率
        public static int Chest_Up_Rate = 1;

        //获取宠物或彩蛋概率
        public static int Get_Pet_Rate = 6;
        //宠物金币下限
        public static int Get_Gold_Min = 15000;
        //宠物金币上限
        public static int Get_Gold_Max = 30000;
    }
}
