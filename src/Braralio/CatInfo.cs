/*
 * Saved per-cat state (identity, level, experience, favourites, mood, memos and eaten foods), plus
 * runtime table data attached afterwards through RefreshData. The data, index and levelUpDataz
 * properties are not saved fields, so RefreshData must run before GetCatName's fallback,
 * GetFeedbackData or GetLevelUpRate use them. Progress toward the next level is the average of
 * each experience counter's clamped completion ratio.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Braralio
{
    [System.Serializable]
    public class CatInfo : IDataForFind<string>
    {
        [SerializeField]
        public string id = string.Empty;
        [SerializeField]
        public string name = string.Empty;
        [SerializeField]
        public int level;
        [SerializeField]
        public int roomGrade;

        [SerializeField]
        public CatExpInfo exp = new CatExpInfo();
        [SerializeField]
        public CatFavoriteInfo favorite = new CatFavoriteInfo();
        [SerializeField]
        public CatStateInfo state = new CatStateInfo();
        [SerializeField]
        public CatMemoryInfo memory = new CatMemoryInfo();

        [SerializeField]
        public List<EatenFoodInfo> eatenFoodz = new List<EatenFoodInfo>();

        [SerializeField]
        private float m_hunger;

        /// <summary>
        /// Setter clamps to 0–100, so hunger = 130 stores 100 and hunger = -5 stores 0.
        /// </summary>
        public float hunger
        {
            get { return m_hunger;  }
            set
            {
                m_hunger = Mathf.Clamp(value, 0f, 100f);
            }
        }

        public CatData data { get; private set; }
        public int index { get; private set; }
        public LevelUpData[] levelUpDataz { get; private set; }

        /// <summary>
        /// Index picks this cat's entry in each item's feedback list in GetFeedbackData.
        /// </summary>
        public void RefreshData(int index, CatData data, LevelUpData[] levelUpDataz)
        {
            this.index = index;
            this.data = data;
            this.levelUpDataz = levelUpDataz;            
        }

        public string key { get { return id; } }



        /// <summary>
        /// Looks up the row for level + 1; GetLevelUpRate treats a null result as rate 0.
        /// </summary>
        public LevelUpData GetNextLevelUpData()
        {
            return levelUpDataz.Find(p => p.lv == level + 1);
        }

        /// <summary>
        /// Uses the custom name when it passes IsExist, otherwise the localized default name from
        /// the cat's table data.
        /// </summary>
        public string GetCatName()
        {
            if (name.IsExist())
            {
                return name;
            }
            return Global.ViewUtil.GetLocaleText(data.stringGroup.defaultName);
        }

        /// <summary>
        /// Returns null when the item id is not in the item table; otherwise picks this cat's
        /// feedback by its index.
        /// </summary>
        public ItemFeedback GetFeedbackData(string itemId)
        {
            var itemData = Global.data.item.First(itemId);
            if (itemData == null)
            {
                return null;
            }
            return itemData.feedbackz.GetSafe(index);
        }

        /// <summary>
        /// Averages only the counters whose requirement is nonzero. Example: feed 5/10 gives 0.5,
        /// heart 30/20 clamps to 1, talk need 0 is skipped, walk 0/4 gives 0; sum 1.5 over 3
        /// counted gives 0.5.
        /// </summary>
        public float GetLevelUpRate()
        {
            var nextLevelUpData = GetNextLevelUpData();
            var levelUpRate = 0f;
            if (nextLevelUpData != null)
            {
                var sumRate = 0f;
                levelUpRate += CalcExpRate(exp.feedCount, nextLevelUpData.feedCount, ref sumRate);
                levelUpRate += CalcExpRate(exp.gainHeart, nextLevelUpData.gainHeart, ref sumRate);
                levelUpRate += CalcExpRate(exp.talkCount, nextLevelUpData.talkCount, ref sumRate);
                levelUpRate += CalcExpRate(exp.walkCount, nextLevelUpData.walkCount, ref sumRate);

                // Guards against dividing by zero when every requirement for the next level is 0.
                if (sumRate != 0)
                {
                    levelUpRate /= sumRate;
                }
            }
 
            return levelUpRate;
        }

        // Private.

        private float CalcExpRate(int cur, int need, ref float sumRate)
        {
            // A zero requirement neither contributes a ratio nor raises the divisor.
            if (need == 0)
            {
                return 0f;
            }
            else
            {
                sumRate += 1f;
                return Mathf.Clamp01(cur / (float)need);
            }
        }

        public void SetCatName(string catName)
        {
            name = catName;
        }

        // ShortCut.

        public bool isActive { get { return level > 0; } }
    }
}
