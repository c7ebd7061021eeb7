/*
 * Plays the game's music and sound effects through four AudioSource components that the single
 * surviving instance adds to its own GameObject in Awake. One source carries the normal background
 * track and another the boss track, which is preloaded and set to loop. Callers switch between the
 * two with PlayBossMusic and PlayNormalMusic, and suspend or resume whichever one was playing with
 * PauseBg and GoOnBg. Each clip is loaded by name from Resources on every play call, so clips are
 * not cached here.
 */
using UnityEngine;

namespace Devildom
{
    /// <summary>
    /// Reached through the static Instance property, which the first instance to run Awake sets.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// 音乐路径
        /// </summary>
        public const string AUDIO_PRE = "devildom/Audio/";

        /// <summary>
        /// 游戏背景音乐文件名
        /// </summary>
        public const string BGM1 = "bgm1";

        public const string BGM2 = "bgm2";

        public const string MAIN = "main";
        /// <summary>
        /// 音效文件名
        /// </summary>
        public const string COIN = "coin";
        public const string HIT1 = "hit1";
        public const string HIT2 = "hit2";
        public const string PICK_UP = "pickUp";
        public const string Super = "super";
        public const string SHOW_UP = "ShowUp";
        public const string DIE = "die";
        public const string PLAYER_DIE = "playerDie";
        public const string TRAP = "trap";
        public const string TREST = "trest";
        public const string WALL = "wall";
        public const string MISS = "miss";
        public const string BUY_SUCCESS = "buySuccess";
        public const string FINISH = "finish";
        public const string NEW_RECORD = "new";
        public const string Bomb = "baozha";
        public const string LiBao = "libao";

        public const string QuXiao = "quxiao";
        public const string Dark = "dark";

        public const string GameOver = "gameover";

        public const string Exp = "exp";

        public const string Buff = "buff";

        public const string TimeOver = "timeover";
        /// <summary>
        /// 总的播放背景音乐的AudioSource
        /// </summary>
        AudioSource audioSourceBg;
        /// <summary>
        /// Holds the boss track, which Awake loads once and sets to loop; the other sources get
        /// their clips only when something is played.
        /// </summary>
        AudioSource audioSourceBg2;
        /// <summary>
        /// 总的播放音效的AudioSource
        /// </summary>
        AudioSource audioSourceEffect;
        /// <summary>
        /// Used only for the two hit sounds, so that a new hit replaces the previous hit instead of
        /// layering on top of it.
        /// </summary>
        AudioSource audioSourceEffect1;

        /// <summary>
        /// 游戏界面AudioManager单例
        /// </summary>
        public static AudioManager Instance
        {
            get;
            private set;
        }

        //暂停前播放的背景音乐索引  1 为普通背景音乐， 2 为第二背景音乐
        int bgIndex = 0;

        void Awake()
        {
            // Any later copy destroys its own GameObject and returns before adding sources, so
            // only the first instance keeps AudioSources and Instance keeps pointing at it.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
            //动态添加组件，并设置AudioSource的属性
            audioSourceBg = gameObject.AddComponent<AudioSource>();
            audioSourceEffect = gameObject.AddComponent<AudioSource>();
            audioSourceEffect1 = gameObject.AddComponent<AudioSource>();
            audioSourceBg2 = gameObject.AddComponent<AudioSource>();

            // Loading the boss clip here lets PlayBossMusic start at once without a load.
            audioSourceBg2.clip = LoadMusic(AudioManager.BGM2);
            audioSourceBg2.volume = 1f;
            audioSourceBg2.loop = true;


        }

        /// <summary>
        /// 加载音乐资源
        /// </summary>
        AudioClip LoadMusic(string audioName)
        {
            // Paths are relative to a Resources folder, so COIN resolves to "devildom/Audio/coin".
            return Resources.Load<AudioClip>(AUDIO_PRE + audioName);
        }

        /// <summary>
        /// 播放背景音乐
        /// </summary>
        public void PlayBgMusic(string audioName, float volume = 1F)
        {
            // The clip is replaced on every call, so the track restarts even if the same name is
            // already playing.
            audioSourceBg.clip = LoadMusic(audioName);
            audioSourceBg.volume = volume;
            audioSourceBg.loop = true;
            audioSourceBg.Play();
        }

        public void StopBgMusic()
        {
            audioSourceBg.Stop();
            audioSourceBg2.Stop();
        }

        public void PlayBossMusic()
        {
            // The normal track is paused, not stopped, so PlayNormalMusic can resume it from the
            // same position.
            audioSourceBg.Pause();
            // Guards against restarting the boss track from the beginning when this is called
            // repeatedly.
            if (!audioSourceBg2.isPlaying)
            {
                audioSourceBg2.Play();
            }
        }

        public void PlayNormalMusic()
        {
            // Stopping rewinds the boss track, so the next boss fight starts it from the
            // beginning.
            audioSourceBg2.Stop();
            audioSourceBg.UnPause();

        }

        public void PauseBg()
        {
            if (audioSourceBg.isPlaying)
            {
                // When both sources are playing, the second check below overwrites this, leaving
                // 2, although both sources are still paused.
                bgIndex = 1;
                audioSourceBg.Pause();
            }
            if (audioSourceBg2.isPlaying)
            {
                bgIndex = 2;
                audioSourceBg2.Pause();
            }
        }

        public void GoOnBg()
        {
            // bgIndex is not cleared after resuming, and its starting value of 0 means nothing was
            // recorded, so nothing is resumed.
            if (bgIndex == 1)
            {
                audioSourceBg.UnPause();
            }
            else if (bgIndex == 2)
            {
                audioSourceBg2.UnPause();
            }
        }

        /// <summary>
        /// 播放音效
        /// </summary>
        public void PlayEffectMusic(string audioName, float delayTime = 0, float volume = 1)
        {
            // Hit sounds go to their own source, where each Play cuts off the previous hit.
            if (audioName == AudioManager.HIT1 || audioName == AudioManager.HIT2)
            {
                 audioSourceEffect1.clip = LoadMusic(audioName);
                audioSourceEffect1.volume = volume;
                audioSourceEffect1.loop = false;
                audioSourceEffect1.Play();
            }
            else { 
                 // PlayOneShot lets other effects overlap one another on the shared source.
                 audioSourceEffect.PlayOneShot(LoadMusic(audioName), volume);
            }
        }

        
    }

}
