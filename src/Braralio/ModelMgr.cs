/*
 * Keeps the save data in Global.account in step with the data tables and applies the game's
 * actions to it: currency and item changes, cat care, memos, events, jobs, shop and lobby
 * visitors, achievements, rewarded ads and in-app purchases. Init must run first. It seeds a new
 * account's starting state, rebuilds saved lists in table order, and then starts ads and
 * purchasing. Update is then called repeatedly and uses seconds counted from the account's
 * creation tick to decide when the shop, lobby and house refresh. Public actions mutate the
 * account, call account.Save and post refresh messages through Global.message so views redraw.
 * Currency changes go through ChangeGem, ChangeGold and ChangeHeart, which also feed achievement
 * progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Purchasing = UnityEngine.Purchasing;
using Ads = UnityEngine.Advertisements;

namespace Braralio
{
    /// <summary>
    /// Holds no game state apart from the store controller; everything it reads and writes lives in
    /// Global.account and Global.data. Implementing IStoreListener lets Unity IAP call back into it
    /// with initialization and purchase results.
    /// </summary>
    public class ModelMgr 
    : Purchasing.IStoreListener
    {
        /// <summary>
        /// Placement passed to Advertisement.Show in ShowAds for the rewarded video.
        /// </summary>
        public const string PLACEMENT_ID = "rewardedVideo";

        /// <summary>
        /// Set in OnInitialized and null until Unity IAP finishes initializing; IsInitialized,
        /// GetPurchase and BuyProductID each test it before touching the store.
        /// </summary>
        private Purchasing.IStoreController m_storeController =null;
    
        /// <summary>
        /// Must run before Update or any action. It seeds a new account, then migrates the saved
        /// cats, items, achievements, jobs, shop and peddler slots to match the current tables, and
        /// saves once at the end.
        /// </summary>
        public void Init()
        {
            var commonTable = Global.data.commonTable;
            var catDataz = Global.data.cat;
            var itemz = Global.data.item;
            var productz = Global.data.product;
            var jobz = Global.data.job;
            var achievez = Global.data.achievez;
            var levelUpz = Global.data.levelUp;

            var commonT = Global.data.commonTable;
            var account = Global.account;

            // Seconds since account creation, handed to the shop refresh so it can stamp
            // lastRefreshSec.
            var curSec = GetCurSec();

            // A first run fills money, three jobs, six shop slots, starting items and starting
            // cats from commonTable; the passes below then complete these lists against the
            // tables.
            if(account.inCreated == false) {
                var money = account.money;
                money.gem = commonTable.startMoney.gem;
                money.gold = commonTable.startMoney.gold;
                money.heart = commonTable.startMoney.heart;

                var office = account.office;
                // Three job slots and six shop slots are the sizes the migration checks below
                // expect; any other length forces a full reset there.
                office.jobz = new JobInfo[3];
                Internal_RefreshJob();

                var shop = account.shop;
                // -1 means no shop slot is kept, so the refresh rerolls all six.
                shop.keepIndex = -1;
                shop.productz = new ProductInfo[6];
                Internel_RefreshShop(curSec, false);

                var inven = account.inven;
                var items = new List<ItemSlotInfo>();
                for(int i = 0; i < commonTable.startItemz.Length; i++) {
                    var itemAmount = commonTable.startItemz[i];
                    var item = new ItemSlotInfo();
                    item.id = itemAmount.id;
                    item.amount = itemAmount.amount;
                    items.Add(item);
                }
                inven.itemz = items.ToArray();

                var house = account.house;
                var cats = new List<CatInfo>();
                for(int i = 0; i < commonTable.startBraralio.Length; i++) {
                    var catId = commonTable.startBraralio[i];
                    var cat = new CatInfo();
                    cat.id = catId;
                    cat.level = 1;
                    // Starting cats get level 1 and timers stamped at second 0, so their memo and
                    // event timers are already due at the first house refresh.
                    Internel_InitCat(0, cat);
                    cats.Add(cat);
                }
                house.braralio = cats.ToArray();
                // createTick is the origin for every second count from GetCurSec and GetLastSec;
                // inCreated keeps this block from running again.
                account.createTick = System.DateTime.Now.Ticks;
                account.inCreated = true;
            }

            // Rebuilds the cat list in table order. Each table cat reuses its saved CatInfo when
            // the lookup finds one, or gets a new entry when it yields null. Saved cats whose id
            // is not in the table are dropped, and the table index i is handed to RefreshData.
            var house_ = account.house;
            var catzz = new List<CatInfo>();
            for(int i = 0; i < catDataz.Length; i++) {
                var catData = catDataz[i];
                var catInfo = house_.braralio.First(catData.id);
                if(catInfo == null) {
                    catInfo = new CatInfo();
                    catInfo.id = catData.id;
                }
                
                var levelUpzz = levelUpz.Where(catData.id);

                catInfo.RefreshData(i, catData, levelUpzz);
                catzz.Add(catInfo);
            }
            house_.braralio = catzz.ToArray();

            // Same rebuild for inventory: one slot per table item in table order, new items start
            // as fresh slots and stale ids are dropped, so later code can look up the slot of any
            // table item.
            var inven_ = account.inven;
            var itemzz = new List<ItemSlotInfo>();
            for(int i = 0; i < itemz.Length; i++) {
                var itemData = itemz[i];
                var itemSlotInfo = inven_.itemz.First(itemData.id);
                if(itemSlotInfo == null) {
                    itemSlotInfo = new ItemSlotInfo();
                    itemSlotInfo.id = itemData.id;
                }
                itemSlotInfo.SetData(itemData);
                itemzz.Add(itemSlotInfo);
            }
            inven_.itemz = itemzz.ToArray();

            // Achievements follow the same pattern, giving IncAchieveAmmount one entry per table
            // achievement.
            var hall = account.hall;
            var achievezz = new List<AchieveInfo>();
            for(int i = 0; i < achievez.Length; i++) {
                var achieveData = achievez[i];
                var achieveInfo = hall.achievez.First(achieveData.id);
                if(achieveInfo == null) {
                    achieveInfo = new AchieveInfo();
                    achieveInfo.id = achieveData.id;
                }
                achieveInfo.SetData(achieveData);
                achievezz.Add(achieveInfo);
            }
            hall.achievez = achievezz.ToArray();


            // Saved jobs are kept only when there are exactly three and each id still exists in
            // the job table; otherwise all three are rerolled.
            var isNeedResetJobz = false;
            var office_ = account.office;
            if(office_.jobz.Length != 3) {
                isNeedResetJobz = true;
            }
            else {
                for(int i = 0; i < office_.jobz.Length; i++) {
                    var jobInfo = office_.jobz[i];
                    var job = jobz.First(jobInfo.id);
                    if(job == null) {
                        isNeedResetJobz = true;
                        break;
                    }
                }
            }

            if(isNeedResetJobz) {
                office_.jobz = new JobInfo[3];
                Internal_RefreshJob();
            }
            else {
                for(int i = 0; i < office_.jobz.Length; i++) {
                    JobInfo jobInfo = office_.jobz[i];
                    jobInfo.RefreshData();
                }
            }

            // Shop slots likewise survive only as six known products; a reset also clears the kept
            // slot.
            var shop_ = account.shop;
            var isNeedResetShop = false;
            if(shop_.productz.Length != 6) {
                isNeedResetShop = true;
            }
            else {
                for(int i = 0; i < shop_.productz.Length; i++) {
                    var productInfo = shop_.productz[i];
                    var product = productz.First(productInfo.id);
                    if(product == null) {
                        isNeedResetShop = true;
                        break;
                    }
                }
            }

            if(isNeedResetShop) {
                
                shop_.keepIndex = -1;
                shop_.productz = new ProductInfo[6];
                Internel_RefreshShop(curSec, false);
            }
            else {
                for(int i = 0; i < shop_.productz.Length; i++) {
                    var productInfo = shop_.productz[i];
                    productInfo.RefreshData();
                }
            }


            // Peddler slots are checked only for count against ConstValue.PEDDLER_SLOTZ. A
            // mismatch rebuilds them all, which also sizes the array that
            // Internel_RefreshPeddlerProduct writes into by index.
            var lobby = account.lobby;
            var isNeedRefreshPeddlerProductz = false;
            if(lobby.peddlerProductz.Length != ConstValue.PEDDLER_SLOTZ.Length) {
                isNeedRefreshPeddlerProductz = true;
            }

            if(isNeedRefreshPeddlerProductz) {
                lobby.peddlerProductz = new ProductInfo[ConstValue.PEDDLER_SLOTZ.Length];
                Internel_RefreshPeddlerProduct();
            }
            else {
                for(int i = 0; i < lobby.peddlerProductz.Length; i++) {
                    var productInfo = lobby.peddlerProductz[i];
                    productInfo.RefreshData();
                }
            }

            // Ads and IAP start after the data is ready; purchase results arrive later through the
            // IStoreListener methods.
            InitAds();
            InitPurchasing();
            account.Save();
        }

        /// <summary>
        /// DateTime ticks are 100 ns, so 10,000,000 ticks make one second. E.g. 25,000,000 ticks
        /// after createTick gives 2, since integer division truncates. Uses DateTime.Now, so the
        /// count follows the device's local clock.
        /// </summary>
        public int GetCurSec()
        {
            var account = Global.account;
            var span = System.DateTime.Now.Ticks - account.createTick;
            var curSec = span / (10000L*1000L);
            return (int)curSec;
        }

        /// <summary>
        /// Returns the seconds-since-creation value for the start of the minute that lay elapsedMin
        /// minutes ago. Subtracting elapsedMin minutes plus the current seconds field zeroes the
        /// seconds. E.g. at 12:10:42 with elapsedMin 10 the result corresponds to 12:00:00. The
        /// lobby uses it to date a visitor's arrival to its scheduled minute.
        /// </summary>
        public int GetLastSec(int elapsedMin)
        {
            var now = System.DateTime.Now;
            var nowTicks = new System.TimeSpan(now.Ticks);
            var minTicks = new System.TimeSpan(0, elapsedMin, now.Second);
            var sum = nowTicks-minTicks;
            var account = Global.account;
            var span = sum.Ticks - account.createTick;
            var lastSec = span / (10000L*1000L);
            return (int)lastSec;
        }

        /// <summary>
        /// True only when all three balances cover the cost; equal amounts pass.
        /// </summary>
        bool Internel_IsNeedCurrency(MoneyData needCurrency)
        {
            var account = Global.account;
            var money = account.money;
            if(money.gem < needCurrency.gem) {
                return false;
            }
            if(money.gold < needCurrency.gold) {
                return false;
            }
            if(money.heart < needCurrency.heart) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when each required item's slot holds at least the required amount; the lookup
        /// relies on every table item having a slot, which Init's rebuild supplies.
        /// </summary>
        bool Internel_IsNeedItem(ItemAmountData[] needItemz)
        {
            var account = Global.account;
            for(int i = 0; i < needItemz.Length; i++) {
                var needItem = needItemz[i];
                var itemSlot = account.inven.itemz.First(needItem.id);
                if(itemSlot.amount < needItem.amount) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Per-frame tick. The shop rerolls once shopRefreshSec has passed since its last refresh,
        /// the lobby is checked on every call, and the house advances every houseRefreshSec.
        /// Passing true lets the refreshes post UI messages. E.g. with shopRefreshSec 3600 and
        /// lastRefreshSec 1000, the shop refreshes at curSec 4600 or later.
        /// </summary>
        public void Update()
        {
            var curSec = GetCurSec();

            var account = Global.account;
            var shop = account.shop;
            if(shop.lastRefreshSec + Global.data.commonTable.shopRefreshSec <= curSec) {
                Internel_RefreshShop(curSec, true);
            }
            Internal_RefreshLobby(curSec, true);
            if(account.house.lastRefreshSec + Global.data.commonTable.houseRefreshSec <= curSec) {
                Internel_RefreshHouse(curSec, true);
            }
        }

#region Internal common function

        /// <summary>
        /// Adds hearts to the account and, when a cat is given, to that cat's gainHeart experience.
        /// Positive amounts count toward C_GainHeart for that cat; anything else counts toward
        /// G_UseHeart with the sign flipped, so a cost of -50 adds 50 to use-heart achievements.
        /// </summary>
        void ChangeHeart(int heartAmmount, CatInfo catInfo = null)
        {
            var account = Global.account;
            if(catInfo != null) {
                catInfo.exp.gainHeart += heartAmmount;
            }
            account.money.heart += heartAmmount;
            if(heartAmmount > 0) {
                IncAchieveAmmount(AchieveTargetType.C_GainHeart, catInfo, heartAmmount);
            }
            else {
                IncAchieveAmmount(AchieveTargetType.G_UseHeart, catInfo, -heartAmmount);
            }
        }

        /// <summary>
        /// Zero returns early so no achievement is touched; positives feed G_GainGold and negatives
        /// feed G_UseGold by their absolute value. No lower bound is applied here, so callers check
        /// balances first.
        /// </summary>
        void ChangeGold(int goldAmmount)
        {
            if(goldAmmount==0) {
                return;
            }
            var account = Global.account;
            account.money.gold += goldAmmount;

            if(goldAmmount > 0) {
                IncAchieveAmmount(AchieveTargetType.G_GainGold, null, goldAmmount);
            }
            else {
                IncAchieveAmmount(AchieveTargetType.G_UseGold, null, -goldAmmount);
            }
        }

        /// <summary>
        /// Same shape as ChangeGold, except spent gems also add to lobby mileage. Spending 30 gems
        /// raises elapsedMileage by 30, which FinishMileage later turns into reward items.
        /// </summary>
        void ChangeGem(int gemAmmount)
        {
            if(gemAmmount==0) {
                return;
            }
            var account = Global.account;
            account.money.gem += gemAmmount;

            if(gemAmmount > 0) {
                IncAchieveAmmount(AchieveTargetType.G_GainGem, null, gemAmmount);
            }
            else {
                account.lobby.elapsedMileage += -gemAmmount;
                IncAchieveAmmount(AchieveTargetType.G_UseGem, null, -gemAmmount);
            }
        }

        /// <summary>
        /// Adds to the item's existing inventory slot. An empty id or zero amount returns early,
        /// which lets FinishAchieve pass an achievement that has no reward item.
        /// </summary>
        void GainItem(string itemId, int itemAmmount)
        {
            if(itemId.IsEmpty() || itemAmmount == 0) {
                return;
            }
            var account = Global.account;
            var itemSlot = account.inven.itemz.First(itemId);
            itemSlot.amount += itemAmmount;
        }
#endregion

#region Ads

        /// <summary>
        /// Initializes Unity Ads in test mode (second argument true), and only on platforms where
        /// ads are supported.
        /// </summary>
        void InitAds()
        {
            if(Ads.Advertisement.isSupported) {
                Ads.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
            }
        }

        /// <summary>
        /// Plays a rewarded video only while a newsboy is in the lobby. On a finished view the
        /// reward matches the newsboy type, and the newsboy is cleared so the same visit cannot pay
        /// twice. The success message carries all three amounts, with zeros for the types not
        /// given. Any other result keeps the newsboy, so the player can try again.
        /// </summary>
        public void ShowAds()
        {
            var account = Global.account;
            if(account.lobby.newsboyLastType == NpcType.None) {
                return;
            }

            if(Ads.Advertisement.IsReady()) {
                Ads.ShowOptions options = new Ads.ShowOptions();
                options.resultCallback = delegate(Ads.ShowResult result)
                {
                    var gemReward = 0;
                    var goldReward = 0;
                    var heartReward = 0;
                    if(result == Ads.ShowResult.Finished) {
                        switch(account.lobby.newsboyLastType) {
                        case NpcType.GemBoy:
                            gemReward = Global.data.commonTable.newsboy.gemReward;
                            ChangeGem(gemReward);
                            break;
                        case NpcType.GoldBoy:
                            goldReward = Global.data.commonTable.newsboy.goldReward;
                            ChangeGold(goldReward);
                            break;
                        case NpcType.HeartBoy:
                            heartReward = Global.data.commonTable.newsboy.heartReward;
                            ChangeHeart(heartReward);
                            break;
                        }
                        account.lobby.newsboyLastType = NpcType.None;
                        Global.message.SuccessAds(gemReward, goldReward, heartReward);
                    }
                    else {
                        Global.message.FailAds();
                    }
                };
                Ads.Advertisement.Show(PLACEMENT_ID, options);
            }
            else {
                Global.message.AdsNotReady();
            }
        }

#endregion

#region  IAP

        /// <summary>
        /// Registers every configured cash product, repeatable and one-time alike, as Consumable
        /// under its own id for Google Play, then starts Unity IAP with this object as listener.
        /// The one-time limit is enforced in ProcessPurchase through buyOnceProductz, not by the
        /// store product type.
        /// </summary>
        void InitPurchasing()
        {
            var commonTable = Global.data.commonTable;
            var builder = Purchasing.ConfigurationBuilder.Instance(Purchasing.StandardPurchasingModule.Instance());

            for(int i = 0; i < commonTable.cashLoopPurchasez.Length; i++) {
                var cash = commonTable.cashLoopPurchasez[i];
                builder.AddProduct(cash.productId, Purchasing.ProductType.Consumable, new Purchasing.IDs(){ {cash.productId,  Purchasing.GooglePlay.Name} });
            }
            for(int i = 0; i < commonTable.cashOncePurchasez.Length; i++) {
                var cash = commonTable.cashOncePurchasez[i];
                builder.AddProduct(cash.productId, Purchasing.ProductType.Consumable, new Purchasing.IDs(){ {cash.productId,  Purchasing.GooglePlay.Name} });
            }

            Purchasing.UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// True once OnInitialized has stored the controller.
        /// </summary>
        public bool IsInitialized()
        {
            return this.m_storeController != null;
        }


        /// <summary>
        /// Returns the store's product for an id, or null before IAP is ready.
        /// </summary>
        public Purchasing.Product GetPurchase(string productId)
        {
            if(m_storeController == null) {
                return null;
            }
            var product = m_storeController.products.WithID(productId);
            return product;
        }


        /// <summary>
        /// Reports FailPurchase when IAP is not ready. The outcome of a started purchase arrives
        /// later in ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public void BuyProductID(string productId)
        {
            // If Purchasing has not been initialized, the purchase cannot start.
            if(m_storeController == null) {
                Global.message.FailPurchase();
                return;
            }
            // Look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Purchasing.Product product = m_storeController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase) {
                // ... buy the product.
                m_storeController.InitiatePurchase(product); 
            }
            // Otherwise ...
            else {
                Global.message.FailPurchase();
            }
        }

        //  
        // --- IStoreListener
        //

        public void OnInitialized(Purchasing.IStoreController controller, Purchasing.IExtensionProvider extensions)
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.

            // Overall Purchasing system, configured with products for this application.
            m_storeController = controller;
        }


        /// <summary>
        /// Leaves m_storeController null, so later purchase attempts keep reporting FailPurchase.
        /// </summary>
        public void OnInitializeFailed(Purchasing.InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded.
        }


        /// <summary>
        /// Any failure reason, including a user cancel, is shown as CancelPurchase.
        /// </summary>
        public void OnPurchaseFailed(Purchasing.Product product, Purchasing.PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed.
            Global.message.CancelPurchase();
        }


        /// <summary>
        /// Matches the purchased id against the repeatable list first, granting its gems on every
        /// purchase. A one-time product pays only if its id is not yet in buyOnceProductz, and
        /// recording it there keeps later deliveries from paying again. The account is saved before
        /// Complete is returned, so the grant is stored before the store treats the purchase as
        /// consumed. An unknown id, or a one-time product already recorded, falls through to
        /// Pending.
        /// </summary>
        public Purchasing.PurchaseProcessingResult ProcessPurchase(Purchasing.PurchaseEventArgs args)
        {
            var account = Global.account;
            var commonTable = Global.data.commonTable;

            for(int i = 0; i < commonTable.cashLoopPurchasez.Length; i++) {
                var purchaseData = commonTable.cashLoopPurchasez[i];
                if(purchaseData.productId == args.purchasedProduct.definition.id) {
                    ChangeGem(purchaseData.gem);
                    account.Save();
                    Global.message.SuccessPurchase(purchaseData.gem);
                    return Purchasing.PurchaseProcessingResult.Complete;
                }
            }
            for(int i = 0; i < commonTable.cashOncePurchasez.Length; i++) {
                var purchaseData = commonTable.cashOncePurchasez[i];
                if(purchaseData.productId == args.purchasedProduct.definition.id) {
                    if(account.shop.buyOnceProductz.Contains(purchaseData.productId) == false) {
                        account.shop.buyOnceProductz.Add(purchaseData.productId);
                        ChangeGem(purchaseData.gem);
                        account.Save();
                        Global.message.SuccessPurchase(purchaseData.gem);
                        return Purchasing.PurchaseProcessingResult.Complete;
                    }
                }
            }

            // Return a flag indicating wither this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch.
            return Purchasing.PurchaseProcessingResult.Pending;

        }

#endregion
        /// <summary>
        /// Saves the new name and asks both lobby and room views to refresh.
        /// </summary>
        public void ChangePlayerName(string name)
        {
            var account = Global.account;
            account.hall.playerName = name;
            account.Save();
            Global.message.RefreshLobby();
            Global.message.RefreshRoom();
        }

        /// <summary>
        /// Empties the list of cleared tutorials so each can show again.
        /// </summary>
        public void ClearTutorial()
        {
            var account = Global.account;
            account.hall.tutorialClearz.Clear();
            account.Save();
            Global.message.RefreshRoom();
        }

        /// <summary>
        /// Records a tutorial as cleared; the id is added without checking for an existing entry.
        /// </summary>
        public void FinishTutorial(string tutorial)
        {
            var account = Global.account;
            account.hall.tutorialClearz.Add(tutorial);
            account.Save();
        }

        /// <summary>
        /// Pays out once: IsEnableFinishAchieve gates the call, and isEnd marks the achievement as
        /// claimed. The reward is the configured gems, gold and one item; zero amounts and an empty
        /// item id are skipped by the change helpers.
        /// </summary>
        public void FinishAchieve(int achieveId)
        {
            var account = Global.account;
            if(account.IsEnableFinishAchieve(achieveId) == false) {
                return;
            }

            var achieveInfo = account.hall.achievez.First(achieveId);
            ChangeGem(achieveInfo.data.rewardGem);
            ChangeGold(achieveInfo.data.rewardGold);
            GainItem(achieveInfo.data.rewardItemId, 1);

            achieveInfo.isEnd = true;
            account.Save();
            Global.message.RefreshRoom();
        }

        /// <summary>
        /// Adds progress to each achievement that has been started and matches the target type. An
        /// achievement that names a cat counts only calls for that same cat, so it ignores calls
        /// without a cat. Progress is clamped to 0..targetCount, e.g. 8 + 5 with target 10 stores
        /// 10.
        /// </summary>
        void IncAchieveAmmount(AchieveTargetType targetType, CatInfo targetCat, int ammount)
        {
            var account = Global.account;
            foreach(var achieveInfo in account.hall.achievez) {
                if(account.IsEnableStartAchieve(achieveInfo.id) == false) {
                    continue;
                }
                if(achieveInfo.data.targetType != targetType) {
                    continue;
                }
                if(achieveInfo.data.targetCatId.IsExist()) {
                    if(targetCat == null) {
                        continue;
                    }
                    if(targetCat.id != achieveInfo.data.targetCatId) {
                        continue;
                    }
                }
                achieveInfo.ammount = Mathf.Clamp(achieveInfo.ammount+ammount, 0, achieveInfo.data.targetCount);
            }
        }





        /// <summary>
        /// Renames through CatInfo, then saves and redraws the room.
        /// </summary>
        public void ChangeCatName(string catId, string name)
        {
            var account = Global.account;
            var catInfo = account.house.braralio.First(catId);
            catInfo.SetCatName(name);
            account.Save();
            Global.message.RefreshRoom();
        }

        /// <summary>
        /// Marks the current memo read and schedules the next one a random memoPeriodSec later; the
        /// house refresh picks a new memo once that second is reached.
        /// </summary>
        public void ReadMemo(string catId)
        {
            var account = Global.account;
            var catInfo = account.house.braralio.First(catId);
            if(account.IsEnableReadMemo(catInfo) == false) {
                return;
            }

            var curSec = GetCurSec();
            var durationSec = Global.data.commonTable.memoPeriodSec.GetRandom();

            // 今回のメモを既読にして次のメモ日時を設定
            catInfo.memory.readMemoz.Add(catInfo.memory.memoId);
            catInfo.memory.memoId = 0;
            catInfo.memory.memoNextSec = curSec + durationSec;
            catInfo.memory.state = CatMemoryState.Wait;


            // Candidates are the other active cats plus a null entry, so drawing null means no
            // best friend. The best pick is removed before the worst is drawn, so the two never
            // coincide, and the worst can also come up null. E.g. with cats A and B active, the
            // list is [A, B, null]; drawing index 1 gives best B, then worst is A or none.
            var randomFriends = account.house.braralio.Where(p => p.isActive && p.id != catId).ToList();
            randomFriends.Add(null);
            var bestFriendIndex = UnityEngine.Random.Range(0, randomFriends.Count);
            var bestFriend = randomFriends[bestFriendIndex] as CatInfo;

            randomFriends.RemoveAt(bestFriendIndex);
            CatInfo worstFriend = null;
            if(randomFriends.Count > 0) {
                var worstFriendIndex = UnityEngine.Random.Range(0, randomFriends.Count);
                worstFriend = randomFriends[worstFriendIndex];
            }

            catInfo.favorite.bestFriendId = bestFriend == null? string.Empty : bestFriend.id;
            catInfo.favorite.worstFriendId = worstFriend == null? string.Empty : worstFriend.id;


            // Random index into the cat's hobby strings; integer Range excludes the upper bound,
            // so the index stays inside the array.
            var hobbyIndex = UnityEngine.Random.Range(0, catInfo.data.stringGroup.hobbyz.Length);
            catInfo.favorite.hobbyIndex = hobbyIndex;

            // Counts one memo toward this cat's memo achievements.
            IncAchieveAmmount(AchieveTargetType.C_GainMemoCount, catInfo, 1);
            account.Save();

            Global.message.RefreshRoom();

        }

        /// <summary>
        /// Resolves the event the cat is showing. Talk or Walk counters grow, and the chosen
        /// option's reward is paid. The event then ends and the cat returns to a free state.
        /// </summary>
        public void PlayEvent(string catId, int selectionIndex)
        {
            var account = Global.account;
            CatInfo catInfo = account.house.braralio.First(catId);
            if(catInfo.state.isEvent == false) {
                return;
            }
            
            // The event data is found by the id stored on the cat; its type decides which counter
            // and achievement grow.
            var eventData = Global.data.eventz.First(catInfo.state.eventId);
            if(eventData.type == EventType.Talk) {
                catInfo.exp.talkCount++;
                IncAchieveAmmount(AchieveTargetType.C_TalkCount, catInfo, 1);
            }
            else if(eventData.type == EventType.Walk) {
                catInfo.exp.walkCount++;
                IncAchieveAmmount(AchieveTargetType.C_WalkCount, catInfo, 1);
            }

            // The choice's reward goes through ChangeHeart with the cat, so it counts toward that
            // cat's heart experience. When no choice is returned, nothing is paid, but the event
            // still ends below.
            var eventChoice = eventData.choisez.GetSafe(selectionIndex);
            if(eventChoice != null){
                if(catInfo != null) {
                    ChangeHeart(eventChoice.reward, catInfo);
                }
            }

            // Clears the event and sets when the next one may start. SetFreeState with
            // surelyUpdate true then draws a fresh normal state right away when that time lies
            // ahead, because eventId is now 0.
            var curSec = GetCurSec();
            var elapsedSec = Global.data.commonTable.eventPeriodSec.GetRandom();
            catInfo.state.eventId = 0;
            catInfo.state.eventStateNextSec = curSec + elapsedSec;
            SetFreeState(catInfo, true);

            account.Save();
            Global.message.RefreshRoom();
        }

        /// <summary>
        /// Spends the next level's cost and raises the level when IsEnableLevelUpAtCatInfo allows
        /// it; a cat with no next level-up data is left as is.
        /// </summary>
        public void LevelUp(string catId)
        {
            var account = Global.account;
            CatInfo catInfo = account.house.braralio.First(catId);
            InvenInfo invenInfo = account.inven;
            var levelUpData = catInfo.GetNextLevelUpData();

            if(levelUpData == null) {
                return;
            }
            if(account.IsEnableLevelUpAtCatInfo(catInfo, levelUpData)) {

                // The level is raised before the branch below checks for 1, so going from 0 to 1
                // is handled as unlocking the cat.
                catInfo.level++;
                ChangeGem(-levelUpData.needCurrency.gem);
                ChangeGold(-levelUpData.needCurrency.gold);
                ChangeHeart(-levelUpData.needCurrency.heart);

                // Per-level experience counters restart, so the next level's requirements count
                // from zero.
                catInfo.exp.gainHeart = 0;
                catInfo.exp.talkCount = 0;
                catInfo.exp.walkCount = 0;
                catInfo.exp.feedCount = 0;

                for(int i = 0; i < levelUpData.needCurrency.itemz.Length; i++) {
                    var needItem = levelUpData.needCurrency.itemz[i];
                    var itemSlot = invenInfo.itemz.First(needItem.id);
                    itemSlot.amount -= needItem.amount;
                }

                var curSec = GetCurSec();
                // An unlock stamps fresh hunger and timers at the current second, counts an unlock
                // and redraws the lobby. Later levels make a memo due at once, count a level-up
                // and redraw the room.
                if(catInfo.level == 1) {
                    Internel_InitCat(curSec, catInfo);
                    IncAchieveAmmount(AchieveTargetType.C_UnlockCount, catInfo, 1);
                    account.Save();
                    Global.message.RefreshLobby();
                }
                else {
                    catInfo.memory.memoNextSec = curSec;
                    IncAchieveAmmount(AchieveTargetType.C_LevelUpCount, catInfo, 1);
                    account.Save();
                    Global.message.RefreshRoom();
                }
            }
        }

        /// <summary>
        /// Resets hunger to 0 and makes the memo and event timers due at curSec, while the first
        /// sickness is scheduled a random sickPeriodSec later.
        /// </summary>
        void Internel_InitCat(int curSec, CatInfo catInfo)
        {
            catInfo.hunger = 0;
            catInfo.memory.memoNextSec = curSec;
            catInfo.state.sickStateNextSec = curSec + Global.data.commonTable.sickPeriodSec.GetRandom();
            catInfo.state.eventStateNextSec = curSec;
        }

        /// <summary>
        /// Advances each unlocked cat by the time since the last house refresh: hunger falls,
        /// sickness may begin, its state may change and a memo may become ready. Level-0 cats are
        /// skipped.
        /// </summary>
        void Internel_RefreshHouse(int curSec, bool isUpdating = false)
        {
            var eventDataz = Global.data.eventz;
            var account = Global.account;
            var houseInfo = account.house;
            var commonT = Global.data.commonTable;

            // Elapsed seconds divided by houseRefreshSec and then by 6000. E.g. 600 s since the
            // last refresh with houseRefreshSec 10 gives 600 / 10 / 100 / 60 = 0.01, which is
            // multiplied by the cat's digestive value.
            var elapsedRate = (curSec - houseInfo.lastRefreshSec) / (float)commonT.houseRefreshSec / 100f / 60f;
            for(int i = 0; i < houseInfo.braralio.Length; i++) {
                var catInfo = houseInfo.braralio[i];

                if(catInfo.level == 0) {
                    continue;
                }

                catInfo.hunger -= elapsedRate * catInfo.data.digestive;

                // Sick cats keep their state here; the Heal branch of UseItem is what moves them
                // out. Otherwise a due sickness timer starts a sickness and schedules the next
                // one. Failing that, a cat whose hunger is exactly 0 turns Hungry, and any other
                // cat that is not Hungry gets its free-state update.
                if(catInfo.state.type == CatStateType.Sick) {
                }
                else if(catInfo.state.sickStateNextSec <= curSec) {
                    var sickSec = commonT.sickPeriodSec.GetRandom();
                    catInfo.state.type = CatStateType.Sick;
                    catInfo.state.sickStateNextSec = curSec + sickSec;
                    Global.message.RefreshRoom();
                }
                else {
                    if(catInfo.state.type != CatStateType.Hungry) {
                        if(catInfo.hunger == 0 && catInfo.state.type != CatStateType.Hungry) {
                            catInfo.state.type = CatStateType.Hungry;
                            Global.message.RefreshRoom();
                        }
                        else {
                            SetFreeState(catInfo, false);
                        }
                    }
                }

                
                // When a waiting cat's memo time arrives, a memo is eligible if it is for this cat
                // and unread. It must also have an existing target cat, a fitting room grade, a
                // reached level and a finished achievement. The smallest priority value wins; when
                // none is eligible, the wait restarts for another random period.
                if(catInfo.memory.state == CatMemoryState.Wait && catInfo.memory.memoNextSec <= curSec) {
                    var memoz = Global.data.memoz.Where(p => {
                        if(p.catGroupId != catInfo.id) {
                            return false;
                        }
                        if(catInfo.memory.readMemoz.Contains(p.id)) {
                            return false;
                        }
                        if(p.targetCatId.IsExist()) {
                            var bestFriend = account.house.braralio.First(p.targetCatId);
                            if(bestFriend == null) {
                                return false;
                            }
                        }
                        // A memo roomGrade of 0 fits any room; otherwise the cat's roomGrade must
                        // be one less, e.g. memo grade 3 needs cat roomGrade 2.
                        if(p.roomGrade != 0 && catInfo.roomGrade != p.roomGrade-1) {
                            return false;
                        }
                        if(catInfo.level < p.catLv) {
                            return false;
                        }
                        if(p.achieveId != 0 && account.hall.IsEnd(p.achieveId) == false) {
                            return false;
                        }
                        return true;
                    }).OrderBy(t => t.priority).ToArray();

                    if(memoz.Length > 0) {
                        var memo = memoz[0];
                        catInfo.memory.memoId = memo.id;
                        catInfo.memory.state = CatMemoryState.Ready;
                    }
                    else {
                        var memoSec = Global.data.commonTable.memoPeriodSec.GetRandom();
                        catInfo.memory.memoNextSec = curSec + memoSec;
                    }

                    // The room redraws whether a memo became ready or the wait was extended.
                    Global.message.RefreshRoom();
                }
            }

            // Stored after the loop so the next elapsedRate measures from this refresh.
            houseInfo.lastRefreshSec = curSec;
            account.Save();
        }


        /// <summary>
        /// Chooses what a free cat does, in priority order. An assigned event that has not started
        /// sets Talk or Walk. Otherwise a due event timer draws a random event allowed by the cat's
        /// level, id and finished achievements. Failing both, a normal state is drawn by weight
        /// when forced or when the current one has run out.
        /// </summary>
        void SetFreeState(CatInfo catInfo, bool surelyUpdate)
        {
            var account = Global.account;
            var curSec = GetCurSec();
            var eventDataz = Global.data.eventz;
            var commonT = Global.data.commonTable;

            if(catInfo.state.eventId != 0) {
                if(catInfo.state.isEvent == false) {
                    var eventData = eventDataz.First(catInfo.state.eventId);
                    if(eventData.type == EventType.Talk) {
                        catInfo.state.type = CatStateType.Talk;
                    }
                    else {
                        catInfo.state.type = CatStateType.Walk;
                    }
                    Global.message.RefreshRoom();
                    Global.message.RefreshLobby();
                }

            }
            else if(catInfo.state.eventStateNextSec <= curSec) {
                var enableEventz = eventDataz.Where(p => {
                    if(p.unlockCatLv > catInfo.level) {
                        return false;
                    }
                    if(p.catId != catInfo.id) {
                        return false;
                    }
                    if(p.unlockAchieveId != 0 && account.hall.IsEnd(p.unlockAchieveId) == false) {
                        return false;
                    }
                    return true;
                }).ToArray();

                // Uniform choice among eligible events; talk events put the cat in Talk, any other
                // type in Walk, and eventId records the pending event for PlayEvent.
                var randomIndex = UnityEngine.Random.Range(0, enableEventz.Length);
                var selectEvent = enableEventz[randomIndex];
                if(selectEvent.type == EventType.Talk) {
                    catInfo.state.type = CatStateType.Talk;
                }
                else {
                    catInfo.state.type = CatStateType.Walk;
                }
                    
                

                catInfo.state.eventId = selectEvent.id;

                Global.message.RefreshRoom();
                Global.message.RefreshLobby();
            }
            else if(surelyUpdate || catInfo.state.normalStateNextSec <= curSec) {

                // Only states flagged isNormalState take part, weighted by prob; the duration runs
                // from durationMin to durationMax - 1 seconds, since integer Range excludes the
                // maximum.
                var normalStatez = Global.data.catState.Where(p => p.isNormalState).ToArray();
                var catState = GetRandomObj(normalStatez, p => p.prob);                

                var normalStateSec = UnityEngine.Random.Range(catState.durationMin, catState.durationMax);
                catInfo.state.normalStateNextSec = curSec + normalStateSec;
                catInfo.state.type = catState.id;
                
                Global.message.RefreshRoom();
            }
        }

        /// <summary>
        /// Weighted pick that walks cumulative weights until the random value falls below the
        /// running sum. E.g. weights 1 and 3 sum to 4; a draw of 0 returns the first item, and
        /// draws of 1 to 3 return the second. Returns default when no item is reached.
        /// </summary>
        static T GetRandomObj<T>(IList<T> list, Func<T, int> func)
        {
            int sumProb = 0;
            foreach(var p in list) {
                sumProb += func(p);
            }
            var prob = 0;
            var rndVal = UnityEngine.Random.Range(0, sumProb);
            foreach(var p in list) {
                prob += func(p);
                if(rndVal < prob) {
                    return p;
                }
            }
            return default(T);
        }

#region item
        /// <summary>
        /// Equips an equipable item on the cat after unequipping whatever the cat wore of the same
        /// equip type, so each type holds one item per cat. It may record the item as the cat's
        /// best equipment, then recomputes roomGrade from the feedback scores of everything the cat
        /// wears.
        /// </summary>
        public void EquipItem(string catId, string itemId)
        {
            var account = Global.account;

            var inven = account.inven;
            var curItemSlotInfo = inven.itemz.First(itemId);
            if(curItemSlotInfo.data.isEquipable == false) {
                return;
            }
            var preItemSlotInfo = inven.itemz.Find(p => p.equipCatId == catId && p.data.equipType == curItemSlotInfo.data.equipType);
            if(preItemSlotInfo != null) {
                preItemSlotInfo.equipCatId = string.Empty;
            }

            curItemSlotInfo.equipCatId = catId;

            var catInfo = account.house.braralio.First(catId);
            
            // Best equipment changes only on a strictly higher feedback score than the current
            // best, or when no best is set yet.
            var feedback = catInfo.GetFeedbackData(itemId);
            if(IsBest(catInfo, catInfo.favorite.bestEquipId, feedback.score)) {
                catInfo.favorite.bestEquipId = itemId;
            }

            var equipz = account.inven.GetEquipz(catId);
            var sumScore = 0;
            foreach(var equips in equipz) {
                if(equips != null) {
                    sumScore += equips.data.feedbackz[catInfo.index].score;
                }
            }
            // Averages scores over the returned equip entries, with null entries counting as zero,
            // then scales by 5/100 and floors. E.g. two entries scoring 40 and 60 give 100 * 5 / 2
            // / 100 = 2.5, so roomGrade becomes 2.
            var per = sumScore * 5f / equipz.Length / 100f;
            catInfo.roomGrade = Mathf.FloorToInt(per);

            account.Save();
            Global.message.RefreshRoom();
        }

        /// <summary>
        /// Removes the item from whichever cat wears it, then recomputes roomGrade for the cat
        /// currently shown in the room view, using the same formula as EquipItem.
        /// </summary>
        public void TakeoffItem(string itemId)
        {
            var account = Global.account;
            var inven = account.inven;
            var curItemSlotInfo = inven.itemz.First(itemId);
            if(curItemSlotInfo.data.isEquipable == false) {
                return;
            }
            curItemSlotInfo.equipCatId = string.Empty;

            string catId = Global.view.room.curCat.id;
            var catInfo = account.house.braralio.First(catId);
            
            if(curItemSlotInfo.data.isEquipable == false) {
                return;
            }
            curItemSlotInfo.equipCatId = string.Empty;

            var equipz = account.inven.GetEquipz(catId);
            var sumScore = 0;
            foreach(var equips in equipz) {
                if(equips != null) {
                    sumScore += equips.data.feedbackz[catInfo.index].score;
                }
            }
            var per = sumScore * 5f / equipz.Length / 100f;
            catInfo.roomGrade = Mathf.FloorToInt(per);

            account.Save();
            Global.message.RefreshRoom();
        }

        /// <summary>
        /// Applies an item to a cat when IsEnableUseAtInven returns NONE, runs the effect for its
        /// use type, then consumes one unit. context carries the rolled gold or gem amount to the
        /// UseItem message and stays 0 for other types.
        /// </summary>
        public void UseItem(string catId, string itemId)
        {
            var account = Global.account;
            var catInfo = account.house.braralio.First(catId);
            if(account.IsEnableUseAtInven(itemId, catInfo) != LocalePreserveKey.NONE) {
                return;
            }

            var commonT = Global.data.commonTable;
            var itemSlot = account.inven.itemz.First(itemId);
            var context = 0; 
            switch(itemSlot.data.useType) {
            case ItemUseType.Food:
            {
                var feedback = catInfo.GetFeedbackData(itemId);
            
                // Each food the cat has eaten gets its own record counting how often it was fed.
                var eaten = catInfo.eatenFoodz.First(itemSlot.id);
                if(eaten == null) {
                    eaten = new EatenFoodInfo();
                    eaten.foodId = itemSlot.id;
                    catInfo.eatenFoodz.Add(eaten);
                }


                // Hearts scale with the cat's feedback score for this food: factorPerScore *
                // score, truncated to int, plus increment. E.g. factor 0.5, score 7 and increment
                // 2 give 3 + 2 = 5.
                var heart = (int)(commonT.heartAtFood.factorPerScore * feedback.score) + commonT.heartAtFood.increment;
                if(catInfo != null) {
                    catInfo.exp.feedCount++;
                    eaten.feedCount++;
                }
                // Feeding raises hunger by the food's useValue, and a Hungry cat is moved into a
                // free state at once.
                catInfo.hunger += itemSlot.data.useValue;
                if(catInfo.state.type == CatStateType.Hungry) {
                    SetFreeState(catInfo, true);
                }
                ChangeHeart(heart, catInfo);

                IncAchieveAmmount(AchieveTargetType.C_FeedCount, catInfo, 1);

                // The first food becomes best. The second different food becomes worst, or takes
                // best and pushes the old best to worst when it scores higher. After that, a food
                // replaces best or worst only on a strictly higher or lower score.
                if(catInfo.favorite.bestFoodId.IsEmpty()) {
                    catInfo.favorite.bestFoodId = itemId;
                }
                else if(catInfo.favorite.worstFoodId.IsEmpty()) {
                    if(IsBest(catInfo, catInfo.favorite.bestFoodId, feedback.score)) {
                        catInfo.favorite.worstFoodId = catInfo.favorite.bestFoodId;
                        catInfo.favorite.bestFoodId = itemId;
                    }
                    else if(catInfo.favorite.bestFoodId != itemId) {
                        catInfo.favorite.worstFoodId = itemId;
                    }
                }
                else {

                    if(IsBest(catInfo, catInfo.favorite.bestFoodId, feedback.score)) {
                        catInfo.favorite.bestFoodId = itemId;
                    }
                    if(IsWorst(catInfo, catInfo.favorite.worstFoodId, feedback.score)) {
                        catInfo.favorite.worstFoodId = itemId;
                    }
                }
            }
                break;
            case ItemUseType.Toy:
            {
                // Toys give a flat heart amount and lower hunger by the toy's useValue.
                var heart = commonT.heartAtToy.increment;
                catInfo.hunger -= itemSlot.data.useValue;
                ChangeHeart(heart, catInfo);
                IncAchieveAmmount(AchieveTargetType.C_ToyCount, catInfo, 1);
            }
                break;
            case ItemUseType.Heal:
            {
                // Healing pushes the next sickness a random period ahead and forces a free state,
                // which replaces the Sick state.
                var curSec = GetCurSec();
                var healSec = commonT.sickPeriodSec.GetRandom();
                catInfo.state.sickStateNextSec = curSec + healSec;
                SetFreeState(catInfo, true);
                IncAchieveAmmount(AchieveTargetType.C_HealCount, null, 1);
            }
                break;
            case ItemUseType.Rename:
                break;
            case ItemUseType.GetGold:
            {
                // Pocket items roll an amount from min up to max - 1, since integer Range excludes
                // the maximum.
                var gold = UnityEngine.Random.Range(commonT.goldPocket.min, commonT.goldPocket.max);
                ChangeGold(gold);
                context = gold;
            }
                break;
            case ItemUseType.GetGem:
            {
                var gem = UnityEngine.Random.Range(commonT.gemPocket.min, commonT.gemPocket.max);
                ChangeGem(gem);
                context = gem;
            }
                break;
            default:
                break;
            }
            // One unit is consumed for every use type, including Rename and types not listed in
            // the switch.
            itemSlot.amount --;

            account.Save();
            Global.message.RefreshRoom();
            Global.message.UseItem(itemId, context);
        }

        /// <summary>
        /// Counts as best when there is no previous item, the previous item has no feedback for
        /// this cat, or the new score is strictly higher; ties keep the previous item.
        /// </summary>
        bool IsBest(CatInfo catInfo, string preItemId, int curScore)
        {
            if(preItemId.IsEmpty()) {
                return true;
            }
            var preFeedback = catInfo.GetFeedbackData(preItemId);
            if(preFeedback == null) {
                return true;
            }
            if(preFeedback.score < curScore) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of IsBest: a strictly lower score, or no usable previous item, counts as worst.
        /// </summary>
        bool IsWorst(CatInfo catInfo, string preItemId, int curScore)
        {
            if(preItemId.IsEmpty()) {
                return true;
            }
            var preFeedback = catInfo.GetFeedbackData(preItemId);
            if(preFeedback == null) {
                return true;
            }
            if(preFeedback.score > curScore) {
                return true;
            }
            return false;
        }
#endregion
        
        /// <summary>
        /// Pays the job's heart cost and stamps its start second; with too few hearts nothing
        /// changes. Finishing is gated later by IsEnableFinishJob.
        /// </summary>
        public void StartJob(int index)
        {
            var account = Global.account;
            var job = account.office.jobz[index];
            var jobData = Global.data.job.First(job.id);
            if(account.money.heart < jobData.needHeart) {
                return;
            }
            ChangeHeart(-jobData.needHeart);
            job.startSec = GetCurSec();
            account.Save();
            Global.message.RefreshRoom();
        }

        /// <summary>
        /// Pays the gold reward and replaces the finished slot with a newly drawn job, so the
        /// office keeps its three slots.
        /// </summary>
        public void FinishJob(int index)
        {
            var account = Global.account;
            var office = account.office;
            var job = account.office.jobz[index];
            var jobData = Global.data.job.First(job.id);
            if(account.IsEnableFinishJob(job) == false) {
                return;
            }
            ChangeGold(jobData.goldReward);
            var newJobId = Internal_GetNewJobId();
            var jobInfo = new JobInfo(newJobId);
            office.jobz[index] = jobInfo;
            IncAchieveAmmount(AchieveTargetType.G_FinishJob, null, 1);
            account.Save();
            Global.message.RefreshRoom();

        }

        /// <summary>
        /// Weighted draw over each job's appearPower, using the same method as GetRandomObj. If the
        /// weights total 0, no job is reached and an exception is thrown, so at least one job needs
        /// a positive appearPower.
        /// </summary>
        int Internal_GetNewJobId()
        {
            var jobz = Global.data.job;
            var allProb = 0;
            for(int i = 0; i < jobz.Length; i++) {
                var job = jobz[i];
                allProb += job.appearPower;
            }

            var rndVal = UnityEngine.Random.Range(0, allProb);
            var prob = 0;
            for(int i = 0; i < jobz.Length; i++) {
                var job = jobz[i];
                prob += job.appearPower;
                if(rndVal < prob) {
                    return job.id;
                }
            }
            throw new System.Exception();
        }

        /// <summary>
        /// Fills all three office slots with freshly drawn jobs, repeats allowed, and replaces the
        /// array on the account.
        /// </summary>
        void Internal_RefreshJob()
        {
            var account = Global.account;
            var jobz = new JobInfo[3];
            for(int i = 0; i < jobz.Length; i++){
                var jobId = Internal_GetNewJobId();
                var jobInfo = new JobInfo(jobId);
                jobInfo.RefreshData();
                jobz[i] = jobInfo;
            }
            account.office.jobz = jobz;
        }

        /// <summary>
        /// Buys a peddler slot. A slot that GetSafe cannot supply throws and is logged by the
        /// catch. Otherwise the item stock is granted, the slot is sold out and the price is
        /// deducted, but only when IsEnableBuyProduct allows it. Furniture purchases count toward
        /// G_BuyEquipCount.
        /// </summary>
        public void BuyAtPeddler(int buyProductIndex)
        {
            try {
                var account = Global.account;
                var buyProduct = account.lobby.peddlerProductz.GetSafe(buyProductIndex);
                if(buyProduct == null) {
                    throw new IndexOutOfRangeException();
                }

                if(account.IsEnableBuyProduct(buyProduct)) {
                    var itemId = buyProduct.itemData.id;
                    GainItem(itemId, buyProduct.data.itemStock);
                    
                    buyProduct.isSoldOut = true;

                    
                    // Prices are deducted after the item is granted; zero gem and gold parts are
                    // skipped, and spent gems add to mileage.
                    ChangeGem(-buyProduct.data.price.gem);
                    ChangeGold(-buyProduct.data.price.gold);
                    ChangeHeart(-buyProduct.data.price.heart);

                    if(buyProduct.itemData.type == ItemType.Furniture) {
                        IncAchieveAmmount(AchieveTargetType.G_BuyEquipCount, null, 1);
                    }

			        account.Save();
                    Global.message.RefreshLobby();
                }
            }
            catch(Exception e) {
                UnityEngine.Debug.LogException(e);
            }
        }


        /// <summary>
        /// Claims the reward for the current mileage level once enough gem spending has built up;
        /// when no mileage entry is found for the level, nothing happens.
        /// </summary>
        public void FinishMileage()
        {
            var account = Global.account;
            var mileageData = Global.data.mileagez.GetSafe(account.lobby.curMileageLv);
            if(mileageData == null) {
                // end
                return;
            }
            if(account.lobby.elapsedMileage < mileageData.mileage) {
                return;
            }
            // The level's mileage is subtracted rather than reset, so any surplus carries over:
            // 130 built up against a requirement of 100 leaves 30 toward the next level.
            account.lobby.elapsedMileage -= mileageData.mileage;
            account.lobby.curMileageLv++;
            GainItem(mileageData.itemId, 1);

            account.Save();
            Global.message.SuccessMileage(mileageData.itemId);
        }

        /// <summary>
        /// Rerolls an NPC's speech seed, from 0 to 9999, once more than durationMin minutes have
        /// passed since the last roll.
        /// </summary>
        void Internal_RfreshSpeak(NpcSpeakInfo speakInfo, int durationMin, int curSec)
        {
            if(speakInfo.lastSec + durationMin * 60 < curSec) {
                speakInfo.seed = UnityEngine.Random.Range(0, 10000);
                speakInfo.lastSec = curSec;
            }
        }

        /// <summary>
        /// Updates lobby visitors: speech seeds, the cat god's appear and leave cycle, and the
        /// newsboy and peddler windows tied to local clock minutes. State changes are saved at
        /// once; UI messages are posted only when isUpdading is true.
        /// </summary>
        void Internal_RefreshLobby(int curSec, bool isUpdading = false)
        {
            var account = Global.account;
            var butlarData = Global.data.commonTable.butler;
            var catGodData = Global.data.commonTable.catGod;
            var newsboyData = Global.data.commonTable.newsboy;
            var peddlerData = Global.data.commonTable.peddler;

            Internal_RfreshSpeak(account.lobby.butlerSpeak, butlarData.speakRefreshMin, curSec);
            Internal_RfreshSpeak(account.lobby.catGodSpeak, catGodData.speakRefreshMin, curSec);
            Internal_RfreshSpeak(account.lobby.peddlerSpeak, peddlerData.speakRefreshMin, curSec);
            Internal_RfreshSpeak(account.lobby.newsboySpeak, newsboyData.speakRefreshMin, curSec);

            // The cat god stays for disappearMin minutes after appearing, then leaves.
            if(account.lobby.isCatGodOpened) {
                if(account.lobby.catGodLastSec + catGodData.disappearMin * 60 < curSec) {
                    account.lobby.isCatGodOpened = false;
                    account.Save();

                    if(isUpdading) {
                        Global.message.LeaveNpc(NpcType.CatGod);
                        Global.message.RefreshRoom();
                    }
                }
            }
            else {
                // When the current second passes catGodNextSec, the cat god opens. Its next
                // appearance is set a random appearMin minutes later, and its leave time counts
                // from catGodLastSec.
                if(account.lobby. catGodNextSec < curSec) {
                    account.lobby.catGodLastSec = curSec;
                    account.lobby.catGodNextSec = curSec + catGodData.appearMin.GetRandom() * 60;
                    account.lobby.isCatGodOpened = true;

                    account.Save();

                    if(isUpdading) {
                        Global.message.RefreshLobby();
                        Global.message.RefreshRoom();
                    }
                }
            }
            if(account.lobby. newsboyLastType != NpcType.None) {
                if(account.lobby.newsboyLastSec + newsboyData.disappearMin * 60 < curSec) {
                    var preNewsBoyType = account.lobby.newsboyLastType;
                    account.lobby.newsboyLastType = NpcType.None;
                    account.Save();
                    if(isUpdading) {
                        Global.message.LeaveNpc(preNewsBoyType);
                        Global.message.RefreshRoom();
                    }
                }
            }
            else {
                // With no newsboy present, a new one appears when the local time of day falls
                // inside a window of [appearMin, appearMin + disappearMin) minutes. E.g. appearMin
                // 720 and disappearMin 30 at 12:10 give nowMin 730, so the visit is dated to 12:00
                // via GetLastSec(10). newsboyLastSec of 0 means no visit yet.
                if(account.lobby.newsboyLastSec ==0 || account.lobby.newsboyLastSec + newsboyData.disappearMin * 60 < curSec) {
                    // The type is drawn uniformly from the three boys and decides the ad reward in
                    // ShowAds.
                    var boyTypez = new NpcType[] {NpcType.GemBoy, NpcType.GoldBoy, NpcType.HeartBoy};
                    var loc = System.DateTime.Now;
                    var nowMin = loc.Hour * 60 + loc.Minute;
                    foreach(var appearMin in newsboyData.appearMinz) {
                        if(appearMin <= nowMin && nowMin < appearMin + newsboyData.disappearMin) {
                            account.lobby.newsboyLastSec = GetLastSec(nowMin-appearMin);
                            var typeIndex = UnityEngine.Random.Range(0, boyTypez.Length);
                            account.lobby.newsboyLastType = boyTypez[typeIndex];
                            account.Save();

                            if(isUpdading) {
                                Global.message.RefreshLobby();
                                Global.message.RefreshRoom();
                            }
                            break;
                        }
                    }
                }
            }

            // peddler
            if(account.lobby.isPedderOpened) {
                // An open peddler closes disappearMin minutes after its dated arrival.
                if(account.lobby.peddlerLastSec + peddlerData.disappearMin * 60 < curSec) {
                    account.lobby.isPedderOpened = false;
                    account.Save();

                    if(isUpdading) {
                        Global.message.LeaveNpc(NpcType.Peddler);
                        Global.message.RefreshRoom();
                    }
                }
            }
            else {
                // While closed, the peddler opens inside any of its daily windows, dated to the
                // window start like the newsboy, and restocks its slots on opening.
                var loc = System.DateTime.Now;
                var nowMin = loc.Hour * 60 + loc.Minute;
                foreach(var appearMin in peddlerData.appearMinz) {
                    if(appearMin <= nowMin && nowMin < appearMin + peddlerData.disappearMin) {
                        account.lobby.peddlerLastSec = GetLastSec(nowMin-appearMin);
                        account.lobby.isPedderOpened = true;
                        Internel_RefreshPeddlerProduct();

                        account.Save();
                        if(isUpdading) {
                            Global.message.RefreshLobby();
                            Global.message.RefreshRoom();
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one product pool per peddler slot type at appear level 1, then fills each slot
        /// from the pool for its type. Slots of the same type share a pool, so a non-stackable item
        /// is not offered twice. It writes into peddlerProductz by index, so that array must
        /// already match PEDDLER_SLOTZ in length.
        /// </summary>
        void Internel_RefreshPeddlerProduct()
        {
            var account = Global.account;
            var peddlerData = Global.data.commonTable.peddler;
            var productSlotDic = new Dictionary<ProductSlotType, EnableProductList>();

            productSlotDic.Add(ProductSlotType.PeddlerEquip, new EnableProductList(1, ProductSlotType.PeddlerEquip));
            productSlotDic.Add(ProductSlotType.PeddlerFood, new EnableProductList(1, ProductSlotType.PeddlerFood));
            productSlotDic.Add(ProductSlotType.PeddlerHeal, new EnableProductList(1, ProductSlotType.PeddlerHeal));
            productSlotDic.Add(ProductSlotType.PeddlerConsume, new EnableProductList(1, ProductSlotType.PeddlerConsume));

            for(int i = 0; i < ConstValue.PEDDLER_SLOTZ.Length; i++) {
                ProductInfo productInfo = new ProductInfo();
                var slotType = ConstValue.PEDDLER_SLOTZ[i];
                var locProductList = productSlotDic.GetSafe(slotType);
                // The slot's product id is drawn from the pool for that slot's type.
                productInfo.id = locProductList.PopProductId();
                productInfo.RefreshData();

                account.lobby.peddlerProductz[i] = productInfo;
            }
        }



        /// <summary>
        /// Works like BuyAtPeddler, but buying the kept slot clears the kept mark so the next
        /// refresh rerolls it, and the room redraws instead of the lobby.
        /// </summary>
        public void BuyAtShop(int buyProductIndex)
        {
            try {
                var account = Global.account;
                var buyProduct = account.shop.productz.GetSafe(buyProductIndex);
                if(buyProduct == null) {
                    throw new IndexOutOfRangeException();
                }

                if(account.IsEnableBuyProduct(buyProduct)) {
                    var itemId = buyProduct.itemData.id;
                    GainItem(itemId, buyProduct.data.itemStock);
                    if(account.shop.keepIndex == buyProductIndex) {
                        account.shop.keepIndex = -1;
                    }

                    buyProduct.isSoldOut = true;

                    ChangeGem(-buyProduct.data.price.gem);
                    ChangeGold(-buyProduct.data.price.gold);
                    ChangeHeart(-buyProduct.data.price.heart);
                    if(buyProduct.itemData.type == ItemType.Furniture) {
                        IncAchieveAmmount(AchieveTargetType.G_BuyEquipCount, null, 1);
                    }

			        account.Save();
                    Global.message.RefreshRoom();
                }
            }
            catch(Exception e) {
                UnityEngine.Debug.LogException(e);
            }
        }

        /// <summary>
        /// Toggles the kept slot: keeping another unsold slot moves the mark there, and keeping the
        /// same slot again clears it. Sold-out slots cannot be kept, though the account is saved
        /// either way.
        /// </summary>
        public void KeepAtShop(int keepProductIndex)
        {
            try {
                var account = Global.account;
                var keepProduct = account.shop.productz.GetSafe(keepProductIndex);
                if(keepProduct == null) {
                    throw new IndexOutOfRangeException();
                }
                
                if(keepProduct.isSoldOut == false) {
                    if(account.shop.keepIndex != keepProductIndex) {
                        account.shop.keepIndex = keepProductIndex;
                    }
                    else {
                        account.shop.keepIndex = -1;
                    }
                }
			    account.Save();
                Global.message.RefreshRoom();
            }
            catch(Exception e) {
                UnityEngine.Debug.LogException(e);
            }
        }

        /// <summary>
        /// Rerolls each shop slot except the kept one, then stamps lastRefreshSec so Update waits
        /// another shopRefreshSec.
        /// </summary>
        void Internel_RefreshShop(int curSec, bool isUpdating = false)
        {
            var account = Global.account;
            var shop = account.shop;
            var appearLv = 1;
            // The product pool is limited by the level of braralio[0], the first cat in table
            // order, once any cat is live, and by level 1 otherwise.
            if(account.house.GetLiveBraralio().Length == 0) {
                appearLv = 1;
            }
            else {
                appearLv = account.house.braralio[0].level;
            }
            var productList = new EnableProductList(appearLv, ProductSlotType.None);
            for(int i = 0; i < shop.productz.Length; i++) {
                if(shop.keepIndex != i) {
                    var productInfo = new ProductInfo();
                    productInfo.id = productList.PopProductId();
                    productInfo.RefreshData();
                    shop.productz[i] = productInfo;
                }
            }
            shop.lastRefreshSec = curSec;
            account.Save();
            if(isUpdating) {
                Global.message.UpdateShop();
            }
        }

        /// <summary>
        /// Weighted pool of products for one slot type and level. Non-stackable items already owned
        /// are removed up front, and each drawn non-stackable item is removed after drawing, so one
        /// pool never offers it twice.
        /// </summary>
        class EnableProductList
        {
            /// <summary>
            /// Products still drawable; entries leave as their non-stackable items turn out to be
            /// owned or are drawn.
            /// </summary>
            List<ProductData> m_enableProductList = new List<ProductData>();
            /// <summary>
            /// Sum of appearChange over the list, reduced whenever entries are removed so draws
            /// stay in range.
            /// </summary>
            int m_allAppearPower = 0;
            public EnableProductList(int appearLv, ProductSlotType slotType)
            {
                var productz = Global.data.product;
                var account = Global.account;
                for(int i = 0; i < productz.Length; i++) {
                    var product = productz[i];
                    if(product.appearLv > appearLv) {
                        continue;
                    }
                    if(product.slotType != slotType) {
                        continue;
                    }
                    m_enableProductList.Add(product);
                    m_allAppearPower += product.appearChange;
                }

                // Owned non-stackable items are struck from the pool so the player is not offered
                // them again.
                foreach(var itemSlot in account.inven.itemz) {
                    if(itemSlot.amount > 0) {
                        RemoveUnstockItem(itemSlot.data);
                    }
                }
               
            }

            /// <summary>
            /// Draws by cumulative appearChange, like GetRandomObj. It throws when the pool is
            /// empty or its weights total 0, so callers need enough eligible products for their
            /// slots.
            /// </summary>
            public string PopProductId()
            {
                var rndVal = UnityEngine.Random.Range(0, m_allAppearPower);
                var prob = 0;
                for(int i = 0; i < m_enableProductList.Count; i++) {
                    var product = m_enableProductList[i];
                    prob += product.appearChange;
                    if(rndVal < prob) {
                        var itemData = Global.data.item.First(product.itemId);
                        RemoveUnstockItem(itemData);
                        return product.id;
                    }
                }

                throw new Exception();
            }

            /// <summary>
            /// Stackable items stay in the pool; otherwise every product for the item is removed
            /// and its weight subtracted from the total.
            /// </summary>
            void RemoveUnstockItem(ItemData itemData)
            {
                if(itemData.isStackable == false) {
                    m_enableProductList.RemoveAll(productData => {
                        if(productData.itemId == itemData.id) {
                            m_allAppearPower -= productData.appearChange;
                            return true;
                        }
                        else {
                            return false;
                        }
                    });
                }
            }
        }

    }
}
