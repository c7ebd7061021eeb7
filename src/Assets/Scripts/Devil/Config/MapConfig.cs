using UnityEngine;
namespace Devildom {
    [System.Serializable]
    public class MapConfig
    {
        public int[] room1x, room2x, room3x, room4x, room5x,
            room6x, room7x, room8x, room9x, room10x, room1y, room2y,
            room3y, room4y, room5y, room6y, room7y, room8y, room9y, room10y
        , room11x, room12x, room13x, room14x, room15x, room11y, room12y,
        room13y, room14y, room15y;

        public MapConfig()
        {
            //nothing
        }
        /// <summary>
        /// 通道s，延伸r
        /// </summary>
        /// <param name="room11x"></param>
        /// <param name="room12x"></param>
        /// <param name="room13x"></param>
        /// <param name="room14x"></param>
        /// <param name="room15x"></param>
        /// <param name="room1x"></param>
        /// <param name="room2x"></param>
        /// <param name="room3x"></param>
        /// <param name="room4x"></param>
        /// <param name="room5x"></param>
        /// <param name="room6x"></param>
        /// <param name="room7x"></param>
        /// <param name="room8x"></param>
        /// <param name="room9x"></param>
        /// <param name="room10x"></param>
        /// <param name="room1y"></param>
        /// <param name="room2y"></param>
        /// <param name="room3y"></param>
        /// <param name="room4y"></param>
        /// <param name="room5y"></param>
        /// <param name="room6y"></param>
        /// <param name="room7y"></param>
        /// <param name="room8y"></param>
        /// <param name="room9y"></param>
        /// <param name="room10y"></param>
        /// <param name="room11y"></param>
        /// <param name="room12y"></param>
        /// <param name="room13y"></param>
        /// <param name="room14y"></param>
        /// <param name="room15y"></param>
        public MapConfig(int[] room11x, int[] room12x
            , int[] room13x, int[] room14x
            , int[] room15x, int[] room1x, int[] room2x
            , int[] room3x, int[] room4x, int[] room5x
            , int[] room6x, int[] room7x, int[] room8x
            , int[] room9x, int[] room10x, int[] room1y
            , int[] room2y, int[] room3y, int[] room4y
            , int[] room5y, int[] room6y, int[] room7y
            , int[] room8y, int[] room9y, int[] room10y
            , int[] room11y, int[] room12y, int[] room13y
            , int[] room14y, int[] room15y)
        {
            this.room1x = room1x;
            this.room2x = room2x;
            this.room3x = room3x;
            this.room4x = room4x;
            this.room5x = room5x;
            this.room6x = room6x;
            this.room7x = room7x;
            this.room8x = room8x;
            this.room9x = room9x;
            this.room10x = room10x;
            this.room1y = room1y;
            this.room2y = room2y;
            this.room3y = room3y;
            this.room4y = room4y;
            this.room5y = room5y;
            this.room6y = room6y;
            this.room7y = room7y;
            this.room8y = room8y;
            this.room9y = room9y;
            this.room10y = room10y;

            this.room11x = room11x;
            this.room12x = room12x;
            this.room13x = room13x;
            this.room14x = room14x;
            this.room15x = room15x;
            this.room11y = room11y;
            this.room12y = room12y;
            this.room13y = room13y;
            this.room14y = room14y;
            this.room15y = room15y;
        }
    }
}
