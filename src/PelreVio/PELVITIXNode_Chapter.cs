/*
 * Holds one chapter's config, parsed from a table row, and the player's per-level progress in
 * story and epic modes, and turns that progress into a save string and a UI string. Each mode
 * keeps three parallel arrays: stars, plot block index and best record. Their length is the number
 * of unlocked levels in that mode. Level IDs are 1-based, so level n sits at index n-1.
 * UnlockNextLevel grows a mode's arrays, isLevelLocked compares a level ID with their length, and
 * Save writes the layout that LoadSaveInfos reads back.
 */
using UnityEngine;
using Incoming.UIExtension;
using Incoming.Tools;
using System.Text;

namespace PelreVio
{
    public class PELVITIXNode_Chapter : Incoming.Script.PELVITIXNode //章节数据
    {
        #region 基础数据

        protected string name;
        protected string icon;
        /// <summary>
        /// Total number of levels in the chapter. It bounds isLevelLocked and is where
        /// UnlockNextLevel stops.
        /// </summary>
        protected int levelCount;

        public float normalRunningSpeed { get; private set; }

        /// <summary>
        /// 开启英雄任务所需的检查点.
        /// </summary>
        public int epicLevel { get; private set; }

        /// <summary>
        /// 重力倍数.
        /// </summary>
        public float gravity { get; private set; }

        /// <summary>
        /// Only LoadSaveInfos sets this. A chapter with no save data therefore stays locked in
        /// story mode and shows count 0 in fullUICommand.
        /// </summary>
        protected bool isUnlocked = false;

        #endregion

        #region 存储的数据

        /// <summary>
        /// Holds one entry per unlocked story level, and epicStars does the same for epic mode. The
        /// plot block and record arrays of each mode have to keep the same length.
        /// </summary>
        protected int[] stars = new int[0];
        protected int[] epicStars = new int[0];

        /// <summary>
        /// 章节地图的刷新位置,初始为0;
        /// </summary>
        protected int[] plotBlocks = new int[0];

        protected int[] epicPlotBlocks = new int[0];

        /// <summary>
        /// 关卡最高距离
        /// </summary>
        protected int[] record = new int[0];

        protected int[] epicRecord = new int[0];

        #endregion

        #region 构造

        /// <summary>
        /// Columns are id, name, icon, level count, running speed, epic level and gravity. Floats
        /// parse with the invariant culture, so "9.8" reads the same under any device locale.
        /// </summary>
        public PELVITIXNode_Chapter(string[] _params)
        {
            this.id = int.Parse(_params[0]);
            this.name = _params[1];
            this.icon = _params[2];
            this.levelCount = int.Parse(_params[3]);
            this.normalRunningSpeed = float.Parse(_params[4], System.Globalization.CultureInfo.InvariantCulture);
            this.epicLevel = int.Parse(_params[5]);
            this.gravity = float.Parse(_params[6], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// With _cheat false only the defaults remain: id 0, level count 0 and empty arrays. With
        /// _cheat true every level in both modes counts as unlocked, because each array holds
        /// levelCount zeros, but isUnlocked stays false.
        /// </summary>
        public PELVITIXNode_Chapter(int _id, int _levelCount, bool _cheat)
        {
            if (_cheat)
            {
                this.id = _id;
                this.levelCount = _levelCount;
                this.stars = new int[this.levelCount];
                this.plotBlocks = new int[this.levelCount];
                this.record = new int[this.levelCount];
                this.epicStars = new int[this.levelCount];
                this.epicPlotBlocks = new int[this.levelCount];
                this.epicRecord = new int[this.levelCount];
                for (int i = 0; i < this.levelCount; i++)
                {
                    this.stars[i] = 0;
                    this.plotBlocks[i] = 0;
                    this.record[i] = 0;
                    this.epicStars[i] = 0;
                    this.epicPlotBlocks[i] = 0;
                    this.epicRecord[i] = 0;
                }
            }
        }

        public static bool canEnterEpic = false;

        /// <summary>
        /// Index 0 is not read. Indices 1 and 2 give the story and epic counts, and six runs follow
        /// in Save's order. For example, [x,"2","1","3","1","0","0","120","80","2","0","50"] gives
        /// stars {3,1}, plot blocks {0,0}, records {120,80}, epic stars {2}, epic plot blocks {0}
        /// and epic record {50}.
        /// </summary>
        public override void LoadSaveInfos(string[] _params)
        {
            this.isUnlocked = true;
            int levelCounts = int.Parse(_params[1]);
            int epicLevelCounts = int.Parse(_params[2]);
            this.stars = new int[levelCounts];
            this.plotBlocks = new int[levelCounts];
            this.record = new int[levelCounts];
            this.epicStars = new int[epicLevelCounts];
            this.epicPlotBlocks = new int[epicLevelCounts];
            this.epicRecord = new int[epicLevelCounts];
            // One cursor runs through all six loops, so the runs must appear in exactly this order
            // and with exactly these counts.
            int start = 3;
            for (int i = 0; i < levelCounts; i++)
            {
                this.stars[i] = int.Parse(_params[start++]);
            }
            for (int i = 0; i < levelCounts; i++)
            {
                this.plotBlocks[i] = int.Parse(_params[start++]);
            }
            for (int i = 0; i < levelCounts; i++)
            {
                this.record[i] = int.Parse(_params[start++]);
            }
            for (int i = 0; i < epicLevelCounts; i++)
            {
                this.epicStars[i] = int.Parse(_params[start++]);
            }
            for (int i = 0; i < epicLevelCounts; i++)
            {
                this.epicPlotBlocks[i] = int.Parse(_params[start++]);
            }
            for (int i = 0; i < epicLevelCounts; i++)
            {
                this.epicRecord[i] = int.Parse(_params[start++]);
            }
        }
        #endregion

        #region 输出

        /// <summary>
        /// Builds "id:..;name:..;icon:..;count:..". For unlocked chapters it adds stars and epic
        /// stars with no separator between values, so stars {3,1} reads "stars:31".
        /// </summary>
        public override string fullUICommand
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder(64);
                sb.Append("id:");
                sb.Append(this.id);
                sb.Append(";name:");
                sb.Append(this.name);
                sb.Append(";icon:");
                sb.Append(this.icon);
                sb.Append(";count:");
                if (this.isUnlocked)
                {
                    sb.Append(this.levelCount.ToString());
                    sb.Append(";stars:");
                    for (int i = 0; i < this.stars.Length; i++)
                    {
                        sb.Append(this.stars[i]);
                    }
                    sb.Append(";epicstars:");
                    for (int i = 0; i < this.epicStars.Length; i++)
                    {
                        sb.Append(this.epicStars[i]);
                    }
                }
                else
                {
                    // Locked chapters report a count of 0 and leave out both star fields.
                    sb.Append("0");
                }
                return sb.ToString();
            }
        }

        #endregion

        #region 功能

        /// <summary>
        /// Writes "storyCount_epicCount_" and then the six runs joined by '_'. The example in
        /// LoadSaveInfos saves as "2_1_3_1_0_0_120_80_2_0_50". The container stores the string
        /// together with the chapter id.
        /// </summary>
        public void Save()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(256);
            sb.Append(stars.Length);
            sb.Append('_');
            sb.Append(epicStars.Length);
            sb.Append('_');

            // Plot blocks and records reuse the stars length, so all three story arrays have to be
            // grown together.
            int count = this.stars.Length;
            for (int i = 0; i < count; i++)
            {
                sb.Append(this.stars[i]);
                sb.Append('_');
            }
            for (int i = 0; i < count; i++)
            {
                sb.Append(this.plotBlocks[i]);
                sb.Append('_');
            }
            for (int i = 0; i < count; i++)
            {
                sb.Append(this.record[i]);
                sb.Append('_');
            }

            count = this.epicStars.Length;
            for (int i = 0; i < count; i++)
            {
                sb.Append(this.epicStars[i]);
                sb.Append('_');
            }
            for (int i = 0; i < count; i++)
            {
                sb.Append(this.epicPlotBlocks[i]);
                sb.Append('_');
            }
            for (int i = 0; i < count; i++)
            {
                sb.Append(this.epicRecord[i]);
                sb.Append('_');
            }

            // Drops the trailing '_'. The two counts are always followed by one, so even empty
            // progress gives "0_0".
            sb.Length--;

            PELVITIXContainer.instance.Save(PELVITIXContainer.SavingCommand.Chapter, new object[] { 
                this.id, sb.ToString()
            });
        }
        
        /// <summary>
        /// Returns true only on the chapter at the last index of chapterList, and only for its
        /// final level. If that chapter has 10 levels, isLastLevel(10) is true and isLastLevel(9)
        /// is false.
        /// </summary>
        public bool isLastLevel(int _level)
        {
            if (id == PELVITIXContainer.instance.chapterList.GetValueWithIndex(PELVITIXContainer.instance.chapterList.Count - 1).id)
            {
                if (_level == this.LevelCount)
                {
                    return true;
                }
            }

            return false;
        }

        public bool isThisChapterLocked(GameMode _gameMode)
        {
            // Epic mode opens once the final story level is unlocked and has a record above 0. Any
            // other mode follows isUnlocked.
            if (_gameMode == GameMode.Epic)
            {
                if (!this.isLevelLocked(levelCount, GameMode.Story) && this.GetRecord(levelCount, GameMode.Story) > 0)
                {
                    return false;
                } 
                return true;
            }
            else
            {
                return isUnlocked == false;
            }
        }

        public bool isLevelLocked(int _levelID, GameMode _gameMode)
        {
            // IDs outside 1..levelCount report as unlocked. Inside that range, a level is locked
            // when its ID exceeds the mode's array length: with 3 entries, levels 1 to 3 are open
            // and level 4 is locked.
            if (_levelID <= 0 || _levelID > this.levelCount)
            {
                return false;
            }
            int[] array = _gameMode == GameMode.Epic ? this.epicStars : this.stars;
            return _levelID > (array == null ? 0 : array.Length);
        }

        /// <summary>
        /// 解锁下一关,如果解锁成功返回true.
        /// </summary>
        /// <param name="_gameMode"></param>
        public bool UnlockNextLevel(GameMode _gameMode)
        {
            // Returns false once the final level is already open. Otherwise all three arrays of
            // the mode go through ExpandList together, which keeps the equal lengths that Save and
            // LoadSaveInfos depend on.
            if (this.isLevelLocked(this.levelCount, _gameMode) == false)
            {
                return false;
            }
            if (_gameMode == GameMode.Epic)
            {
                this.epicStars = Incoming.Tools.Math.ExpandList<int>(this.epicStars, 0);
                this.epicPlotBlocks = Incoming.Tools.Math.ExpandList<int>(this.epicPlotBlocks, 0);
                this.epicRecord = Incoming.Tools.Math.ExpandList<int>(this.epicRecord, 0);
            }
            else
            {
                this.stars = Incoming.Tools.Math.ExpandList<int>(this.stars, 0);
                this.plotBlocks = Incoming.Tools.Math.ExpandList<int>(this.plotBlocks, 0);
                this.record = Incoming.Tools.Math.ExpandList<int>(this.record, 0);
            }
            return true;
        }

        #region 数据输入输出

        /// <summary>
        /// Level IDs are 1-based. The arrays hold only unlocked levels, so an ID below 1 or past
        /// that count throws IndexOutOfRangeException. The same holds for the record and star
        /// accessors below.
        /// </summary>
        public int GetPlotBlocksIndex(int _levelID, GameMode _gameMode)
        {
            if (_gameMode == GameMode.Epic)
            {
                return this.epicPlotBlocks[_levelID - 1];
            }
            return this.plotBlocks[_levelID - 1];
        }

        public void ChangePlotBlocksIndex(int _levelID, GameMode _gameMode, int _value)
        {
            if (_gameMode == GameMode.Epic)
            {
                this.epicPlotBlocks[_levelID - 1] = _value;
            }
            else
            {
                this.plotBlocks[_levelID - 1] = _value;
            }
        }

        public int GetRecord(int _levelID, GameMode _gameMode)
        {
            return (_gameMode == GameMode.Epic ? this.epicRecord : this.record)[_levelID - 1];
        }

        public void ChangeRecord(int _levelID, GameMode _gameMode, int _value)
        {
            (_gameMode == GameMode.Epic ? this.epicRecord : this.record)[_levelID - 1] = _value;
        }

        public int GetStar(int _levelID, GameMode _gameMode)
        {
            return (_gameMode == GameMode.Epic ? this.epicStars : this.stars)[_levelID - 1];
        }

        public void ChangeStar(int _levelID, GameMode _gameMode, int _value)
        {
            (_gameMode == GameMode.Epic ? this.epicStars : this.stars)[_levelID - 1] = _value;
        }

        #endregion

        public int LevelCount
        {
            get
            {
                return this.levelCount;
            }
        }

        /// <summary>
        /// Sums the story stars, and an empty or null array gives 0. EpicStarCount does the same
        /// for epic stars.
        /// </summary>
        public int NormalStarCount
        {
            get
            {
                int starCount = 0;
                if (stars == null)
                {
                    return starCount;
                }
                for (int i = 0; i < this.stars.Length; i++)
                {
                    starCount += this.stars[i];
                }
                return starCount;
            }
        }

        public int EpicStarCount
        {
            get
            {
                int starCount = 0;
                if (epicStars == null)
                {
                    return starCount;
                }
                for (int i = 0; i < this.epicStars.Length; i++)
                {
                    starCount += this.epicStars[i];
                }
                return starCount;
            }
        }
        #endregion
    }
}
