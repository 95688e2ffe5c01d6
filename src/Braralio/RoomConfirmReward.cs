/*
 * Shows a reward popup. RewardInfo carries gem, gold and heart amounts, an item id and an optional
 * message key. DoConfirmJob and DoConfirmAchieve build one from job or achievement data, and other
 * panels call DoConfirm directly. OnOpen shows at most one of the four reward panels, chosen in a
 * fixed order, plus the message panel when a key is set.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Global;

namespace Braralio{
    /// <summary>
    /// Plain data holder. The parameterless constructor leaves every field at its default value.
    /// </summary>
    public class RewardInfo
    {
        public int gem;
        public int gold;
        public int heart;
        public string itemId;
        public LocalePreserveKey preserveKey;

        public RewardInfo() { }

        public RewardInfo(int gem, int gold, int heart, string itemId, LocalePreserveKey preserveKey = LocalePreserveKey.NONE)
        {
            this.gem = gem;
            this.gold = gold;
            this.heart = heart;
            this.itemId = itemId;
            this.preserveKey = preserveKey;
        }
    }
    [Serializable]
    public class RoomConfirmReward : RoomConfirmBase<RewardInfo>
    {
        [SerializeField][Widget("pnl_reward_item")    ] GameObject itemObj;
        [SerializeField][Widget("pnl_reward_item/img_item")    ] Image itemImage;
        [SerializeField][Widget("pnl_reward_item/Text")    ] Text itemText;
        
        [SerializeField][Widget("pnl_reward_heart")    ] GameObject heartObj;
        [SerializeField][Widget("pnl_reward_heart/txt_heart")    ] Text heartText;

        [SerializeField][Widget("pnl_reward_gold")    ] GameObject goldObj;
        [SerializeField][Widget("pnl_reward_gold/txt_gold")    ] Text goldText;

        [SerializeField][Widget("pnl_reward_gem")] GameObject gemObj;
        [SerializeField][Widget("pnl_reward_gem/txt_gem")      ] Text gemText;

        [SerializeField][Widget("Panel")    ] GameObject msgObj;
        [SerializeField][Widget("Panel/Text")    ] Text msgText;


        /// <summary>
        /// Job rewards set gold only, so a job with zero gold reward shows none of the reward
        /// panels.
        /// </summary>
        public void DoConfirmJob(int jobId)
        {
            var data = Global.data.job.First(jobId);
            var reward = new RewardInfo();
            reward.gold = data.goldReward;
            DoConfirm(reward);
        }
        /// <summary>
        /// An achievement can set gem, gold and an item together, but OnOpen shows only one of
        /// them: the item if present, otherwise gold before gem.
        /// </summary>
        public void DoConfirmAchieve(int achieveId)
        {
            var data = Global.data.achievez.First(achieveId);
            var reward = new RewardInfo();
            reward.gem = data.rewardGem;
            reward.gold = data.rewardGold;
            reward.itemId = data.rewardItemId;
            DoConfirm(reward);
        }
        protected override void OnOpen()
        {
            var rewardInfo = arg;
            

            // Priority is item, heart, gold, gem: a reward of 10 gold and 5 gem shows only 10
            // gold. If no item is set and no amount is positive, no reward panel is touched, and
            // each keeps its state from the previous popup.
            if (rewardInfo.itemId.IsExist())
            {
                var itemData = Global.data.item.First(rewardInfo.itemId);
                itemImage.sprite = Loader.inst.GetSprite(itemData.iconName);
                itemText.LoadText(itemData.itemName);
                // The four panel objects are null-checked so a prefab may leave them unbound; the
                // text and image fields used here are not checked.
                if(itemObj != null)itemObj.SetActive(true);
                if(heartObj != null)heartObj.SetActive(false);
                if(goldObj != null) goldObj.SetActive(false);
                if(gemObj != null)gemObj.SetActive(false);
            }
            else if (rewardInfo.heart > 0)
            {
                heartText.text = ViewUtil.GetCurrencyText( rewardInfo.heart );
                if (itemObj != null) itemObj.SetActive(false);
                if (heartObj != null) heartObj.SetActive(true);
                if (goldObj != null) goldObj.SetActive(false);
                if (gemObj != null) gemObj.SetActive(false);
            }
            else if (rewardInfo.gold > 0)
            {
                goldText.text = ViewUtil.GetCurrencyText(rewardInfo.gold);
                if (itemObj != null) itemObj.SetActive(false);
                if (heartObj != null) heartObj.SetActive(false);
                if (goldObj != null) goldObj.SetActive(true);
                if (gemObj != null) gemObj.SetActive(false);
            }
            else if (rewardInfo.gem > 0)
            {
                gemText.text = ViewUtil.GetCurrencyText(rewardInfo.gem);
                if (itemObj != null) itemObj.SetActive(false);
                if (heartObj != null) heartObj.SetActive(false);
                if (goldObj != null) goldObj.SetActive(false);
                if (gemObj != null) gemObj.SetActive(true);
            }

            // The message panel shows only for a key other than NONE, and the whole message step
            // is skipped when msgObj is unbound.
            if (msgObj != null)
            {
                if (rewardInfo.preserveKey != LocalePreserveKey.NONE)
                {
                    msgObj.SetActive(true);
                    msgText.LoadText(rewardInfo.preserveKey);
                }
                else
                {
                    msgObj.SetActive(false);
                }
            }
        }

        protected override void OnClick()
        {
        }
    }
}
