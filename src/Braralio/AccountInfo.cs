using System.Linq;
using UnityEngine;
using Braralio.ConstStrings;

namespace Braralio
{
    /// <summary>
    /// Everything the player owns, kept in PlayerPrefs as JSON under PrefsKey.ACCOUNT. The Is*/Has* rules answer
    /// whether an action is allowed now; ModelMgr applies the action.
    /// </summary>
    [System.Serializable]
    public class AccountInfo
    {
        public MoneyInfo money = new MoneyInfo();
        public OfficeInfo office = new OfficeInfo();
        public ShopInfo shop = new ShopInfo();
        public InvenInfo inven = new InvenInfo();
        public HouseInfo house = new HouseInfo();
        public HallInfo hall = new HallInfo();
        public LobbyInfo lobby = new LobbyInfo();

        /// <summary>
        /// False until ModelMgr.Init has filled a new account from the common table.
        /// </summary>
        public bool inCreated;

        /// <summary>
        /// Every *Sec value of the account counts seconds from this moment.
        /// </summary>
        public long createTick;

        public void Save()
        {
            Util.Save(this);
        }

        public bool IsEnableBuyProduct(ProductInfo productInfo)
        {
            if (productInfo == null || productInfo.isSoldOut)
            {
                return false;
            }
            return HasMoney(productInfo.data.price);
        }

        public bool IsEnableBuyAtShop(string productId)
        {
            return IsEnableBuyProduct(shop.productz.First(productId));
        }

        /// <summary>
        /// A started job is finished once strictly more than its duration (minutes) has passed.
        /// </summary>
        public bool IsEnableFinishJob(JobInfo jobInfo)
        {
            if (jobInfo.startSec <= 0)
            {
                return false;
            }
            var jobData = Global.data.job.First(jobInfo.id);
            return jobData.duration * 60 < Global.model.GetCurSec() - jobInfo.startSec;
        }

        /// <summary>
        /// An achievement counts while it is not ended and every achievement it needs before it has ended.
        /// </summary>
        public bool IsEnableStartAchieve(int achieveId)
        {
            var achieveInfo = hall.achievez.First(achieveId);
            if (achieveInfo == null || achieveInfo.isEnd)
            {
                return false;
            }
            return achieveInfo.data.needPrevIdz.All(hall.IsEnd);
        }

        public bool IsEnableFinishAchieve(int achieveId)
        {
            if (IsEnableStartAchieve(achieveId) == false)
            {
                return false;
            }
            var achieveInfo = hall.achievez.First(achieveId);
            return achieveInfo.ammount >= achieveInfo.data.targetCount;
        }

        public bool IsEnableFinishMileage()
        {
            var mileageData = Global.data.mileagez.GetSafe(lobby.curMileageLv);
            return mileageData != null && lobby.elapsedMileage >= mileageData.mileage;
        }

        public bool IsEnableReadMemo(CatInfo catInfo)
        {
            return catInfo.memory.state == CatMemoryState.Ready;
        }

        public bool IsEnableLevelUp(string catId)
        {
            var catInfo = house.braralio.First(catId);
            if (catInfo == null)
            {
                return false;
            }
            var levelUpData = catInfo.GetNextLevelUpData();
            return levelUpData != null && IsEnableLevelUpAtCatInfo(catInfo, levelUpData);
        }

        public bool IsEnableLevelUpAtCatInfo(CatInfo catInfo, LevelUpData levelUpData)
        {
            return HasMoney(levelUpData.needCurrency)
                && HasExp(catInfo.exp, levelUpData)
                && HasItemz(levelUpData.needCurrency.itemz);
        }

        /// <summary>
        /// NONE when the item can be used on the cat now, else the reason it cannot.
        /// </summary>
        public LocalePreserveKey IsEnableUseAtInven(string itemId, CatInfo catInfo)
        {
            var itemSlot = inven.itemz.First(itemId);
            var isSick = catInfo.state.type == CatStateType.Sick;
            switch (itemSlot.data.useType)
            {
                case ItemUseType.Food:
                    if (isSick)
                    {
                        return LocalePreserveKey.DISABLE_FOOD_WHY_SICK;
                    }
                    if (catInfo.hunger / 100f >= Global.data.commonTable.enableHungerRateAtFood)
                    {
                        return LocalePreserveKey.DISABLE_FOOD_WHY_OVEREAT;
                    }
                    break;
                case ItemUseType.Toy:
                    if (isSick)
                    {
                        return LocalePreserveKey.DISABLE_TOY_WHY_SICK;
                    }
                    if (catInfo.state.type == CatStateType.Hungry)
                    {
                        return LocalePreserveKey.DISABLE_TOY_WHY_HUNGRY;
                    }
                    break;
                case ItemUseType.Heal:
                    if (isSick == false)
                    {
                        return LocalePreserveKey.DISABLE_DRUG_WHY_NORMAL;
                    }
                    break;
            }
            return LocalePreserveKey.NONE;
        }

        public bool HasExp(CatExpInfo exp, LevelUpData levelUpData)
        {
            return exp.gainHeart >= levelUpData.gainHeart
                && exp.talkCount >= levelUpData.talkCount
                && exp.walkCount >= levelUpData.walkCount
                && exp.feedCount >= levelUpData.feedCount;
        }

        public bool HasItemz(ItemAmountData[] needItemz)
        {
            return needItemz.All(needItem =>
            {
                var itemSlot = inven.itemz.First(needItem.id);
                return itemSlot != null && itemSlot.amount >= needItem.amount;
            });
        }

        private bool HasMoney(MoneyData price)
        {
            return money.gem >= price.gem && money.gold >= price.gold && money.heart >= price.heart;
        }

        public static class Util
        {
            private static AccountInfo g_account = null;

            /// <summary>
            /// Cached after the first call; with nothing saved, a new account that ModelMgr.Init fills.
            /// </summary>
            public static AccountInfo Load()
            {
                if (g_account == null)
                {
                    var data = PlayerPrefs.GetString(PrefsKey.ACCOUNT, string.Empty);
                    g_account = data.IsExist() ? JsonUtility.FromJson<AccountInfo>(data) : new AccountInfo();
                }
                return g_account;
            }

            /// <summary>
            /// The saved account becomes the current one.
            /// </summary>
            public static void Save(AccountInfo account)
            {
                g_account = account;
                PlayerPrefs.SetString(PrefsKey.ACCOUNT, JsonUtility.ToJson(account));
                PlayerPrefs.Save();
            }

            public static void Clear()
            {
                g_account = null;
                PlayerPrefs.SetString(PrefsKey.ACCOUNT, string.Empty);
                PlayerPrefs.Save();
            }
        }
    }
}
