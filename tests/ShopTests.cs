/*
 * Tests the shop, jobs, achievements and gem purchases, mixing clicks on scene paths with direct
 * calls on Global.model and checks on the live account, the saved file and the log. Where the game
 * draws content at random, tests overwrite drawn slots in productz or jobz with fixed entries
 * before the room opens, so names, prices and rewards are known. Timed behaviour is driven by
 * Elapse, and AlignClock moves the account's creation tick so that whole-second boundaries fall
 * predictably. Store purchases are simulated with StoreTestHooks.Deliver and settled with
 * game.Settle before their effects are checked.
 */
using System;
using System.Linq;
using Braralio;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Braralio.Tests
{
    /// <summary>Job 12 (shop), job 13 (jobs), job 14 (achievements) and job 18 (gem purchase).</summary>
    public class ShopTests : GameTest
    {
        const string Shop = Room + "/BotPnl/tbtn_shop/pnl_shop";
        const string Goods = Shop + "/menu_goods";
        const string Detail = Shop + "/pnl_ItemInfo";
        const string Jobs = Room + "/BotPnl/tbtn_job/pnl_job";
        const string Achieves = Room + "/BotPnl/tbtn_managing/pnl_managing/pnl_manage_btns/btn_achiv/pnl_achiv_popout";
        const string AchieveList = Achieves + "/pnl_achiv/Scroll View/Viewport/main_achiv";
        const string Charge = Room + "/BotPnl/tbtn_charging/pnl_charging";
        const string SystemMsg = Popups + "/popup_system_msg";
        const string Reward = Popups + "/popup_reward";
        /// <summary>
        /// A suffix appended to a list row path, not a full path.
        /// </summary>
        const string Count = "/pnl_jobname/pnl_progressbar/txt_count";

        static AccountInfo Account => Global.account;
        /// <summary>
        /// Tests compare against localized text looked up by key, so they do not depend on the
        /// active language.
        /// </summary>
        static string L(string key) => Global.ViewUtil.GetLocaleText(key);
        /// <summary>
        /// First here takes a key, so it is the game's own lookup and not LINQ's predicate form.
        /// </summary>
        static int Amount(string itemId) => Account.inven.itemz.First(itemId).amount;
        static AchieveInfo Achieve(int id) => Account.hall.achievez.First(id);


        /// <summary>
        /// Only the id is set; RefreshData must run before the product's data or itemData are read
        /// for price, stock or names.
        /// </summary>
        static ProductInfo Product(string id)
        {
            var product = new ProductInfo { id = id };
            product.RefreshData();
            return product;
        }

        /// <summary>The clock a tenth of a second past a whole second, so the next steps stay in it.</summary>
        static void AlignClock()
        {
            // span is the time since creation in ticks. Adding span mod one second, less a tenth,
            // moves creation forward so the elapsed time becomes whole seconds plus 0.1 s.
            // Example: span 12.37 s shifts by +0.27 s, giving 12.10 s; span 12.05 s shifts by
            // -0.05 s, also giving 12.10 s.
            var span = DateTime.Now.Ticks - Account.createTick;
            Account.createTick += span % TimeSpan.TicksPerSecond - TimeSpan.TicksPerSecond / 10;
        }

        /// <summary>The texts at the path under each shown child of a list.</summary>
        string[] ListTexts(string list, string path)
        {
            var t = game.Find(list).transform;
            // Only children active in the hierarchy are read, so a result index can differ from
            // the child index when rows are hidden; any shown child missing the path throws.
            return Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeInHierarchy)
                .Select(c => c.Find(path).GetComponent<Text>().text).ToArray();
        }

        void Feed()
        {
            // Uses the first inventory slot; the achievement tests expect this use to count toward
            // achievement 1.
            Click(InvenSlots + "/#0");
            game.SetShown(InvenInfo, true);
            Click(InvenInfo + "/btn_group/btn_use");
        }

        [Fact]
        public void ShopShowsSixGoodsSellsKeepsPreviewsAndRefreshesOnTime()
        {
            Start();
            // The goods are drawn at random; the last slot gets a rug, as a draw may give it.
            Account.shop.productz[5] = Product("shop_rug_square");
            OpenRoom();
            game.SetShown(Shop, true);
            for (var i = 0; i < 6; i++)
                Assert.Equal(L(Account.shop.productz[i].itemData.itemName), Text(Goods + "/" + i + "/ItemName"));
            // The rug placed in slot 5 is expected to cost 300.
            Assert.Equal("300", Text(Goods + "/5/txt_price"));

            // Select: the details (shown by the scene's wiring), then buy.
            var first = Account.shop.productz[0];
            // The amount owned before buying, so the stock added by the purchase can be checked.
            var had = Amount(first.itemData.id);
            Click(Goods + "/0");
            game.SetShown(Detail, true);
            Assert.Equal(L(first.itemData.itemName), Text(Detail + "/pnl_iteminfo/item_name/txt_itemname"));
            Assert.Equal(L(first.itemData.itemDesc), Text(Detail + "/item_desc/txt_itemdesc"));
            Assert.Equal(first.itemData.iconName, game.Get<Image>(Detail + "/slot_item/img_item").sprite.name);
            Click(Detail + "/btn_group/btn_buy");
            Assert.True(Shown(Goods + "/0/border_soldout"));
            Assert.False(game.Get<Toggle>(Goods + "/0").interactable);
            // A purchase adds itemStock units and takes each currency of the price from the
            // starting 2000 gold, 500 gems and 50 hearts.
            var (saved, price) = (Saved(), first.data.price);
            Assert.Equal(had + first.data.itemStock, saved.inven.itemz.First(first.itemData.id).amount);
            Assert.Equal((2000 - price.gold, 500 - price.gem, 50 - price.heart), (saved.money.gold, saved.money.gem, saved.money.heart));

            // Keep slot 1.
            var kept = Account.shop.productz[1].id;
            Click(Goods + "/1");
            game.SetShown(Detail, true);
            // Keeping marks the slot with img_keep; the refresh below must spare it.
            Click(Detail + "/btn_group/btn_keep");
            Assert.True(Shown(Goods + "/1/img_keep"));

            // Preview the rug: the room with the rug in its slot and the default furniture elsewhere.
            Click(Goods + "/5");
            game.SetShown(Detail, true);
            Assert.True(Shown(Detail + "/btn_group/btn_previews"));
            Click(Detail + "/btn_group/btn_previews");
            Assert.True(Shown(Popups + "/popup_preview"));
            // The previewed rug sits under equipz/Rug while the Catbed slot falls back to
            // def_catbed.
            Assert.True(Shown(Popups + "/popup_preview/equipz/Rug/rug_square"));
            Assert.True(Shown(Popups + "/popup_preview/equipz/Catbed/def_catbed"));
            Click(Popups + "/popup_preview/pnl_confirm_popout");

            // The time left counts down; when it runs out the goods change, all but the kept one.
            var left = Seconds(Text(Shop + "/txt_RefreshTime"));
            Elapse(30);
            Assert.InRange(left - Seconds(Text(Shop + "/txt_RefreshTime")), 30, 31);
            Assert.False(Shown(SystemMsg));
            // One second past the remaining time, so the refresh fires.
            Elapse(Seconds(Text(Shop + "/txt_RefreshTime")) + 1);
            Assert.True(Shown(SystemMsg));
            Assert.Equal("New goods have arrived at the shop.", Text(SystemMsg + "/Panel/Text"));
            // The kept slot keeps its id and mark, the sold-out mark is cleared and the countdown
            // restarts near 120 s, the refresh period.
            Assert.Equal(kept, Account.shop.productz[1].id);
            Assert.True(Shown(Goods + "/1/img_keep"));
            Assert.False(Shown(Goods + "/0/border_soldout"));
            Assert.InRange(Seconds(Text(Shop + "/txt_RefreshTime")), 119, 120);
            Click(SystemMsg);

            // Without the currency: the message, and nothing sold.
            Account.money.gold = Account.money.gem = Account.money.heart = 0;
            Click(Goods + "/2");
            game.SetShown(Detail, true);
            Click(Detail + "/btn_group/btn_buy");
            Assert.True(Shown(SystemMsg));
            Assert.Equal("You don't have enough currency.", Text(SystemMsg + "/Panel/Text"));
            // A failed purchase leaves the slot buyable.
            Assert.False(Account.shop.productz[2].isSoldOut);
            Assert.False(Shown(Goods + "/2/border_soldout"));
        }

        /// <summary>
        /// Rows come in pairs per good: the price exactly covered is buyable, one unit short in
        /// that currency is not even with the others plentiful. So tuna costs 60 gold, the fishrod
        /// 3 gems and the bell 10 hearts, and the last row shows sold out blocks whatever is held.
        /// </summary>
        [Theory]
        [InlineData("shop_tuna", 60, 0, 0, false, true)]
        [InlineData("shop_tuna", 59, 999, 99, false, false)]
        [InlineData("shop_toy_fishrod", 0, 3, 0, false, true)]
        [InlineData("shop_toy_fishrod", 999, 2, 99, false, false)]
        [InlineData("shop_bell", 0, 0, 10, false, true)]
        [InlineData("shop_bell", 999, 999, 9, false, false)]
        [InlineData("shop_tuna", 999, 999, 99, true, false)]
        public void AGoodIsBuyableWithEveryCurrencyOfItsPriceUntilSoldOut(string id, int gold, int gem, int heart, bool soldOut, bool expected)
        {
            Start();
            Account.money.gold = gold;
            Account.money.gem = gem;
            Account.money.heart = heart;
            var product = Product(id);
            product.isSoldOut = soldOut;
            Assert.Equal(expected, Account.IsEnableBuyProduct(product));
        }

        [Fact]
        public void KeepMarksOneGoodAtATimeAndEndsWhenItIsBought()
        {
            Start();
            var model = Global.model;
            // Keeping another index replaces the kept one, and keeping the kept index again clears
            // it to -1.
            model.KeepAtShop(2);
            model.KeepAtShop(3);
            Assert.Equal(3, Account.shop.keepIndex);
            model.KeepAtShop(3);
            Assert.Equal(-1, Account.shop.keepIndex);

            model.KeepAtShop(2);
            // Buying the kept good ends the keep and marks the slot sold out.
            model.BuyAtShop(2);
            Assert.Equal(-1, Account.shop.keepIndex);
            Assert.True(Account.shop.productz[2].isSoldOut);
            var money = (Account.money.gold, Account.money.gem);
            // Buying a sold-out slot again takes no money, and a sold-out slot cannot be kept.
            model.BuyAtShop(2);
            model.KeepAtShop(2);
            Assert.Equal(-1, Account.shop.keepIndex);
            Assert.Equal(money, (Account.money.gold, Account.money.gem));

            // A null product is not buyable. Index 6 is past the six slots; the failure is
            // expected in the log as an IndexOutOfRangeException rather than escaping KeepAtShop,
            // and keepIndex stays -1.
            Assert.False(Account.IsEnableBuyProduct(null));
            model.KeepAtShop(6);
            Assert.Equal(-1, Account.shop.keepIndex);
            Assert.Contains("IndexOutOfRangeException", log.ToString());
        }

        [Fact]
        public void TheRefreshComesOnTimeAndDrawsEachFurnitureOnceLeavingOwnedAndHigherLevelGoodsOut()
        {
            Start();
            // Owning one rug_square is expected to keep shop_rug_square out of every draw.
            Account.inven.itemz.First("rug_square").amount = 1;
            AlignClock();
            var last = Account.shop.lastRefreshSec;
            // Moves to one second before the refresh due at lastRefreshSec + 120. Example: last 10
            // and current 50 elapse 79, reaching 129; the refresh must wait until 130.
            Elapse(last + 120 - Global.model.GetCurSec() - 1);
            Assert.Equal(last, Account.shop.lastRefreshSec);
            Elapse(1);
            Assert.NotEqual(last, Account.shop.lastRefreshSec);

            // Thirty periods force thirty fresh draws, each checked for appearLv 1 goods with
            // slotType None, no owned rug and no non-stackable good drawn twice.
            for (var round = 0; round < 30; round++)
            {
                Elapse(120);
                var productz = Account.shop.productz;
                Assert.All(productz, p => Assert.True(p.data.slotType == ProductSlotType.None && p.data.appearLv == 1));
                Assert.DoesNotContain(productz, p => p.id == "shop_rug_square");
                var unique = productz.Where(p => !p.itemData.isStackable).Select(p => p.id).ToArray();
                Assert.Equal(unique.Distinct().Count(), unique.Length);
            }
        }

        [Fact]
        public void AJobTakesItsHeartsRunsItsTimeAndPaysItsGoldForANewJob()
        {
            Start();
            // The offered jobs are drawn at random: slot 0 gets job 3 (10 hearts, 2 min), slot 1 job 4 (15 hearts).
            Account.office.jobz[0] = new JobInfo(3);
            Account.office.jobz[1] = new JobInfo(4);
            // 20 hearts cover job 3's 10 but leave 10, short of job 4's 15.
            Account.money.heart = 20;
            // Moves past the account's first second so the job's startSec is nonzero.
            Elapse(5);
            OpenRoom();
            game.SetShown(Jobs, true);
            const string Slot = Jobs + "/pnl_jobs/0";
            Assert.Equal(L("JOB/3/name"), Text(Slot + "/pnl_jobname/Text"));
            // Job 3 pays 200 gold, costs 10 hearts and lasts two minutes, shown as 00:02:00.
            Assert.Equal("200", Text(Slot + "/pnl_right/txt_jobreward"));
            Assert.Equal("-10", Text(Slot + "/pnl_reqheart/Text"));
            Assert.Equal("00:02:00", Text(Slot + "/pnl_progressbar/txt_remaintime"));

            // Started with fewer than twice its hearts, the job still plays its start sound.
            game.Get<AudioSource>(Jobs).Stop();
            Click(Slot + "/pnl_right/pnl_normal");
            Assert.True(Shown(Slot + "/pnl_right/pnl_ing"));
            Assert.True(game.Get<AudioSource>(Jobs).isPlaying);
            // Job 4 needs 15 hearts; 10 are left.
            Click(Jobs + "/pnl_jobs/1/pnl_right/pnl_normal");
            Assert.True(Shown(Jobs + "/pnl_jobs/1/pnl_right/pnl_normal"));
            Assert.Equal("10", Text(Room + "/TopPnl/pnl_currency/pnl_heart/Text"));

            // Halfway through the 120 s job: about 60 s left and the bar near 0.5.
            Elapse(60);
            Assert.InRange(Seconds(Text(Slot + "/pnl_progressbar/txt_remaintime")), 59, 60);
            Assert.InRange(game.Get<Image>(Slot + "/pnl_progressbar/Fill").fillAmount, 0.49f, 0.51f);
            // The job shortcut stays hidden while no job has finished.
            Assert.False(Shown(Room + "/SubBotPnl/tbtn_job"));

            // 121 s in total, one past the duration, which the next test shows is needed to
            // finish.
            Elapse(61);
            Assert.True(Shown(Slot + "/pnl_right/pnl_finish"));
            // Back in the room, the shortcut leads to the job tab.
            Click(Room + "/SubBotPnl/tbtn_toLobby");
            OpenRoom();
            Assert.True(Shown(Room + "/SubBotPnl/tbtn_job"));
            Click(Room + "/SubBotPnl/tbtn_job");
            Assert.True(game.Get<Toggle>(Room + "/BotPnl/tbtn_job").isOn);
            game.SetShown(Jobs, true);

            // Collecting pays 200 gold (2000 to 2200), puts a new job in the slot and hides the
            // shortcut again.
            Click(Slot + "/pnl_right/pnl_finish");
            Assert.True(Shown(Reward + "/pnl_reward_gold"));
            Assert.Equal("200", Text(Reward + "/pnl_reward_gold/txt_gold"));
            Assert.Equal(2200, Saved().money.gold);
            Assert.True(Shown(Slot + "/pnl_right/pnl_normal"));
            Assert.False(Shown(Room + "/SubBotPnl/tbtn_job"));
        }

        [Fact]
        public void AJobStartsWithExactlyItsHeartsAndFinishesOnlyAfterItsWholeDuration()
        {
            Start();
            Account.office.jobz[0] = new JobInfo(3);
            Elapse(5);
            AlignClock();
            var model = Global.model;
            var job = Account.office.jobz[0];
            // An unstarted job cannot be finished.
            Assert.False(Account.IsEnableFinishJob(job));

            // Exactly the job's 10 hearts are enough, leaving 0, and startSec becomes the current
            // second.
            Account.money.heart = 10;
            model.StartJob(0);
            Assert.Equal((model.GetCurSec(), 0), (job.startSec, Account.money.heart));

            // At exactly 120 s the job is not finishable, and FinishJob changes nothing: same job
            // object, same gold.
            Elapse(120);
            Assert.False(Account.IsEnableFinishJob(job));
            var gold = Account.money.gold;
            model.FinishJob(0);
            Assert.Same(job, Account.office.jobz[0]);
            Assert.Equal(gold, Account.money.gold);

            // At 121 s it pays 200 gold and replaces the job with a new, unstarted one.
            Elapse(1);
            Assert.True(Account.IsEnableFinishJob(job));
            model.FinishJob(0);
            Assert.Equal(gold + 200, Account.money.gold);
            Assert.NotSame(job, Account.office.jobz[0]);
            Assert.False(Account.IsEnableFinishJob(Account.office.jobz[0]));
        }

        [Fact]
        public void FeedingCountsTheStartedAchievementAndItsRewardStartsTheChainedOne()
        {
            Start();
            OpenRoom();
            Click(Room + "/BotPnl/tbtn_managing");
            Click(Room + "/BotPnl/tbtn_managing/pnl_managing/pnl_manage_btns/btn_achiv");
            game.SetShown(Achieves, true);
            // Switches to the inventory tab so Feed can reach its slot; the achievement list is
            // still read afterwards.
            Click(Room + "/BotPnl/tbtn_inventory");
            Assert.Equal(L("ACHIEVE/1"), Text(AchieveList + "/0/pnl_jobname/Text"));
            // The count reads amount / target.
            Assert.Equal("0 / 1", Text(AchieveList + "/0" + Count));
            Assert.True(Shown(AchieveList + "/0/pnl_right/pnl_normal/img_gold"));
            Assert.False(Shown(Room + "/SubBotPnl/tbtn_achiev"));

            Feed();
            Assert.Equal("1 / 1", Text(AchieveList + "/0" + Count));
            Assert.True(Shown(AchieveList + "/0/pnl_right/pnl_finish"));
            Assert.True(Shown(Room + "/SubBotPnl/tbtn_achiev"));
            // The chained achievement 2 is not listed while achievement 1 is unfinished.
            Assert.DoesNotContain(L("ACHIEVE/2"), ListTexts(AchieveList, "pnl_jobname/Text"));

            // Collecting pays 100 gold (2000 to 2100), marks achievement 1 isEnd and drops it, so
            // achievement 2 takes row 0 with a target of 3.
            Click(AchieveList + "/0/pnl_right/pnl_finish");
            Assert.True(Shown(Reward + "/pnl_reward_gold"));
            Assert.Equal("100", Text(Reward + "/pnl_reward_gold/txt_gold"));
            Assert.Equal(2100, Saved().money.gold);
            Assert.True(Saved().hall.achievez.First(1).isEnd);
            Assert.DoesNotContain(L("ACHIEVE/1"), ListTexts(AchieveList, "pnl_jobname/Text"));
            Assert.Equal(L("ACHIEVE/2"), Text(AchieveList + "/0/pnl_jobname/Text"));
            Assert.Equal("0 / 3", Text(AchieveList + "/0" + Count));

            Feed();
            Assert.Equal("1 / 3", Text(AchieveList + "/0" + Count));
        }

        /// <summary>
        /// Each row names an action, the achievement it counts toward and the expected ammount
        /// after one action; "spend gems" expects the fishrod's 3-gem price.
        /// </summary>
        [Theory]
        [InlineData("toy", 5, 1)]
        [InlineData("heal", 12, 1)]
        [InlineData("buy furniture", 7, 1)]
        [InlineData("spend gems", 9, 3)]
        [InlineData("gain gold", 13, 3)]
        [InlineData("finish job", 6, 1)]
        [InlineData("unlock cat", 8, 1)]
        [InlineData("level up", 11, 1)]
        [InlineData("talk", 3, 1)]
        [InlineData("walk", 4, 1)]
        [InlineData("read memo", 10, 1)]
        public void EachActionCountsTowardTheAchievementOfItsKind(string action, int achieveId, int expected)
        {
            Start();
            var model = Global.model;
            var cat = Account.house.braralio.First("cat01");
            // Each case starts from an Idle cat; heal, talk, walk and read memo then set the state
            // their action needs.
            cat.state.type = CatStateType.Idle;
            switch (action)
            {
                case "toy": model.UseItem("cat01", "toy_fishrod"); break;
                case "heal": cat.state.type = CatStateType.Sick; model.UseItem("cat01", "med_pill"); break;
                case "buy furniture": Account.shop.productz[0] = Product("shop_rug_square"); model.BuyAtShop(0); break;
                case "spend gems": Account.shop.productz[0] = Product("shop_toy_fishrod"); model.BuyAtShop(0); break;
                case "gain gold": model.UseItem("cat01", "pocket_gold"); break;
                // Elapses 300 s and sets startSec to 1, so the job's duration has passed when
                // FinishJob runs.
                case "finish job": Elapse(300); Account.office.jobz[0].startSec = 1; model.FinishJob(0); break;
                // cat02 starts locked at level 0; LevelUp takes it to 1, which counts as the
                // unlock.
                case "unlock cat": model.LevelUp("cat02"); break;
                case "level up":
                    // These exp values are set so LevelUp succeeds; the same set is used for cat02
                    // in the next test.
                    cat.exp.gainHeart = 10; cat.exp.talkCount = cat.exp.walkCount = 1; cat.exp.feedCount = 2;
                    model.LevelUp("cat01");
                    break;
                case "talk": cat.state.type = CatStateType.Talk; cat.state.eventId = 1001; model.PlayEvent("cat01", 0); break;
                case "walk": cat.state.type = CatStateType.Walk; cat.state.eventId = 1002; model.PlayEvent("cat01", 0); break;
                case "read memo": cat.memory.state = CatMemoryState.Ready; cat.memory.memoId = 101; model.ReadMemo("cat01"); break;
            }
            Assert.Equal(expected, Achieve(achieveId).ammount);
        }

        [Fact]
        public void AChainedAchievementWaitsForItsPredecessorATargetedOneForItsCatAndAnEndedOnePaysOnce()
        {
            Start();
            var model = Global.model;
            Account.house.braralio.First("cat01").state.type = CatStateType.Idle;
            // One feeding counts toward achievement 1 only; 2 cannot start until 1 has ended, and
            // 3 is not finishable.
            model.UseItem("cat01", "food_tuna");
            Assert.Equal((1, 0), (Achieve(1).ammount, Achieve(2).ammount));
            Assert.False(Account.IsEnableStartAchieve(2));
            Assert.False(Account.IsEnableFinishAchieve(3));

            var gold = Account.money.gold;
            // FinishAchieve on an unfinishable achievement pays nothing, and finishing 1 twice
            // pays its 100 gold once.
            model.FinishAchieve(3);
            model.FinishAchieve(1);
            model.FinishAchieve(1);
            Assert.Equal(gold + 100, Account.money.gold);
            Assert.False(Account.IsEnableStartAchieve(1));
            Assert.True(Account.IsEnableStartAchieve(2));

            // Achievement 11 counts levels of cat01 only; cat02 levels up.
            model.LevelUp("cat02");
            var mocha = Account.house.braralio.First("cat02");
            mocha.exp.gainHeart = 10; mocha.exp.talkCount = mocha.exp.walkCount = 1; mocha.exp.feedCount = 2;
            model.LevelUp("cat02");
            // The unlock took cat02 to level 1 and this LevelUp to 2, yet achievement 11 stays at
            // 0.
            Assert.Equal(2, mocha.level);
            Assert.Equal(0, Achieve(11).ammount);
        }

        [Theory]
        [InlineData(4, "pnl_reward_gem/txt_gem", "5")]
        [InlineData(5, "pnl_reward_item/Text", "ITEM/food_salmon/name")]
        public void FinishingAnAchievementPaysItsGemsOrItemAndShowsThem(int id, string text, string shown)
        {
            Start();
            OpenRoom();
            game.SetShown(Achieves, true);
            var data = Achieve(id).data;
            // Setting ammount to targetCount makes the achievement finishable; RefreshRoom and
            // Settle rebuild the list.
            Achieve(id).ammount = data.targetCount;
            Global.message.RefreshRoom();
            game.Settle();
            // The row is the achievement's position among startable ones, assuming the list shows
            // those in account order.
            var index = Account.hall.achievez.Where(p => Account.IsEnableStartAchieve(p.id)).ToList().IndexOf(Achieve(id));
            var salmon = Amount("food_salmon");

            Click(AchieveList + "/#" + index + "/pnl_right/pnl_finish");
            Assert.True(Shown(Reward + "/" + text));
            Assert.Equal(L(shown), Text(Reward + "/" + text));
            // Gems become 500 plus rewardGem, which the first row shows as 5; salmon grows by one
            // only when the achievement has a reward item.
            Assert.Equal(500 + data.rewardGem, Saved().money.gem);
            Assert.Equal(salmon + (data.rewardItemId.Length > 0 ? 1 : 0), Saved().inven.itemz.First("food_salmon").amount);
        }

        [Fact]
        public void TheChargePanelListsTheStoreProductsAndOnlyADeliveredPurchaseAddsGems()
        {
            Start();
            OpenRoom();
            game.SetShown(Charge, true);
            // Regular products give 100 and 550 gems; the bonus panel holds a single 300-gem
            // product.
            Assert.Equal(new[] { "100", "550" }, ListTexts(Charge + "/menu_charging", "img_gems/txt_gems_body"));
            Assert.Equal(new[] { "300" }, ListTexts(Charge + "/pnl_bonus/menu_charging", "img_gems/txt_gems_body"));

            // A purchase started from the panel ends canceled here, showing the message and adding
            // no gems.
            Click(Charge + "/menu_charging/0");
            Assert.True(Shown(SystemMsg));
            Assert.Equal("Purchase canceled.", Text(SystemMsg + "/Panel/Text"));
            Assert.Equal(500, Saved().money.gem);
            Click(SystemMsg);

            // A simulated delivery returns Complete and, once settled, shows the popup and raises
            // gems from 500 to 600.
            Assert.Equal(PurchaseProcessingResult.Complete, StoreTestHooks.Deliver("gem_small"));
            game.Settle();
            Assert.True(Shown(Popups + "/popup_gem_purchase"));
            Assert.Equal("100", Text(Popups + "/popup_gem_purchase/pnl_gempk/Text"));
            Assert.Equal("You received 100 gems!", Text(Popups + "/popup_gem_purchase/pnl_sysMsg/txt_msg"));
            Assert.Equal("600", Text(Room + "/TopPnl/pnl_currency/pnl_gem/Text"));
            Assert.Equal(600, Saved().money.gem);

            // The starter pack adds 300 (600 to 900) and hides the bonus panel, which stays hidden
            // after a restart, so the one-time state is saved.
            StoreTestHooks.Deliver("gem_starter_pack");
            game.Settle();
            Assert.Equal(900, Saved().money.gem);
            Assert.False(Shown(Charge + "/pnl_bonus"));

            Start();
            OpenRoom();
            game.SetShown(Charge, true);
            Assert.False(Shown(Charge + "/pnl_bonus"));
        }

        [Fact]
        public void AOneTimeProductPaysOnlyOnceAndAnUnknownProductFails()
        {
            Start();
            OpenRoom();
            StoreTestHooks.Deliver("gem_starter_pack");
            // A second delivery of the one-time pack returns Pending and pays nothing: gems stay
            // at 500 + 300 = 800.
            Assert.Equal(PurchaseProcessingResult.Pending, StoreTestHooks.Deliver("gem_starter_pack"));
            Assert.Equal(800, Saved().money.gem);

            // An id with no store product fails with a message instead of paying.
            Global.model.BuyProductID("gem_unknown");
            game.Settle();
            Assert.True(Shown(SystemMsg));
            Assert.Equal("Purchase failed.", Text(SystemMsg + "/Panel/Text"));
        }
    }
}
