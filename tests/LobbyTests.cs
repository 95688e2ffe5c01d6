/*
 * Checks the lobby end to end: each test starts a fresh game on its own save folder, drives the
 * scene by object path through Click, Type and Frame, then reads both the shown texts and the
 * account, live in Global.account and as written to disk through Saved(). Present puts the
 * characters on screen from the current second with fixed speech seeds, so their lines repeat from
 * run to run. Elapse moves the game clock by shifting the account's creation tick. Some tests also
 * call Global.model directly to reach cases the buttons block, such as a locked cat's level-up or
 * a sold-out good.
 */
using System;
using System.Globalization;
using System.Linq;
using Braralio;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UiToggle = UnityEngine.UI.Toggle;
using Xunit;

namespace Braralio.Tests
{
    /// <summary>Issue 4, the lobby: jobs 3 (unlock), 4 (characters), 5 (peddler), 6 (mileage), 7 (ad), 8 (name), 21.</summary>
    public class LobbyTests : GameTest
    {
        /// <summary>
        /// Each constant is a slash-separated object path as game.Find and Click take it. A renamed
        /// object in the lobby breaks every test that uses its path.
        /// </summary>
        const string L = "LobbyOverlay/Root";
        const string Unlock = L + "/pnl_cat_unlock/Popup_Bg";
        const string SystemMsg = L + "/pnl_system_msg";
        const string Msg = SystemMsg + "/Panel/Text";
        const string Reward = L + "/pnl_reward_lobby";
        const string Bar = L + "/pnl_currency";
        const string CatGod = Npc + "/btn_catgod/pnl_catgod";
        const string Mileage = CatGod + "/pnl_milage";
        const string Peddler = Npc + "/btn_peddler/pnl_peddler";
        const string Goods = Peddler + "/menu_goods";
        const string Info = Peddler + "/pnl_ItemInfo";
        const string NameInput = L + "/forTutorial/LobbyTutorial1/tuto1_pnl_buttler (2)/InputField";
        const string Enter = NameInput + "/btn_enter";

        /// <summary>
        /// The order is the priority the line theory assumes: it applies the named situation and
        /// every later one, and expects the first that the character has a line for to win.
        /// </summary>
        static readonly string[] Situations = { "sick", "hungry", "event", "achieve", "job", "mileage" };

        /// <summary>
        /// The array is indexed by the enum's value, so its order must follow NpcType: slot 0 is
        /// the empty entry for None, then 1 to 6 are the butler, cat god, peddler, and the gem,
        /// gold and heart newsboys. The six-entry shown check in CharactersSpeak reads them in this
        /// order.
        /// </summary>
        static string Toggle(NpcType t) =>
            Npc + "/btn_" + new[] { "", "butler", "catgod", "peddler", "newsboy_gem", "newsboy_gold", "newsboy_heart" }[(int)t];

        /// <summary>
        /// The panel names differ in spelling from the button names, so the two tables are kept
        /// apart. For example, Panel(NpcType.GemBoy) gives Npc + "/btn_newsboy_gem/pnl_newboy_gem".
        /// </summary>
        static string Panel(NpcType t) =>
            Toggle(t) + "/pnl_" + new[] { "", "buttler", "catgod", "peddler", "newboy_gem", "newboy_gold", "newboy_heart" }[(int)t];


        /// <summary>
        /// Invariant culture with "#,0" matches the currency bar whatever the machine's culture:
        /// 1500 gives "1,500" and 0 gives "0".
        /// </summary>
        static string Money(int value) => value.ToString("#,0", CultureInfo.InvariantCulture);

        /// <summary>
        /// First throws if the inventory has no slot with that id, so a missing item fails the test
        /// rather than reading as zero.
        /// </summary>
        static int Count(string itemId) => Global.account.inven.itemz.First(p => p.id == itemId).amount;

        static CatInfo Cat(string id) => Global.account.house.braralio.First(p => p.id == id);

        /// <summary>
        /// Gives null when the Image has no sprite, so an empty slot can be asserted without an
        /// exception.
        /// </summary>
        string Sprite(string path) => game.Get<Image>(path).sprite?.name;

        /// <summary>The cat god, the peddler and one newsboy present from now, with fixed speech seeds.</summary>
        void Present(NpcType newsboy)
        {
            // A newsboy last seen at second 0 counts as never seen.
            Elapse(10);
            var lobby = Global.account.lobby;
            var now = Global.model.GetCurSec();
            lobby.isCatGodOpened = true;
            // With last-seen set to now, each character's remaining time starts full.
            // CharactersSpeak relies on this when it expects the cat god's countdown to sit within
            // two seconds of disappearMin minutes.
            lobby.catGodLastSec = now;
            lobby.catGodNextSec = now + 3600;
            lobby.isPedderOpened = true;
            lobby.peddlerLastSec = now;
            // This picks the one newsboy on screen; passing NpcType.None leaves no newsboy at all.
            lobby.newsboyLastType = newsboy;
            lobby.newsboyLastSec = now;
            // Every speaker gets seed 1 and a last-speech second of now, so the line each one
            // draws is the same on every run.
            foreach (var speak in new[] { lobby.butlerSpeak, lobby.catGodSpeak, lobby.peddlerSpeak, lobby.newsboySpeak })
                (speak.seed, speak.lastSec) = (1, now);
            // The lobby is refreshed from the edited account and then settled, so the characters
            // appear before the test reads the screen.
            Global.message.RefreshLobby();
            game.Settle();
        }

        /// <summary>
        /// Door 1 holds cat02, Mocha. Unlocking it spends 50 gems, which the mileage test counts as
        /// spent gems.
        /// </summary>
        void UnlockMocha() { OpenRoom(1); Click(Unlock + "/Button_Unlock"); }

        [Fact]
        public void UnlockPopupTakesThePriceAndTheDoorThenOpensTheRoom()
        {
            Start();
            OpenRoom(1);
            Assert.Equal("50", Text(Unlock + "/pnl_currency/pnl_gem/Text"));
            Assert.Equal("500", Text(Unlock + "/pnl_currency/pnl_gold/Text"));
            Assert.True(game.Get<Button>(Unlock + "/Button_Unlock").interactable);

            // Worked numbers: the new account's 500 gems minus the 50-gem price is 450, and its
            // 2,000 gold minus the 500-gold price is 1,500.
            Click(Unlock + "/Button_Unlock");
            Assert.False(Shown(L + "/pnl_cat_unlock"));
            Assert.Equal("450", Text(Bar + "/pnl_gem/Text"));
            Assert.Equal("1,500", Text(Bar + "/pnl_gold/Text"));
            Assert.True(Shown(Doors + "/1/btn_catslot/img_catface"));
            Assert.Equal("mocha_face", Sprite(Doors + "/1/btn_catslot/img_catface"));
            Assert.False(Shown(Doors + "/1/btn_catslot/slot_cathide"));
            Assert.Equal("Mocha", Text(Doors + "/1/pnl_nametag/Text"));
            // Level 1 on disk marks the cat as unlocked; a locked cat is at level 0, as the new
            // account's levels {1, 0} show.
            Assert.Equal(1, Saved().house.braralio[1].level);

            OpenRoom(1);
            Assert.Equal("Room 102", Text(Room + "/TopPnl/tpnl_roominfo/pnl_room_number/txt_roomnumber"));
        }

        [Fact]
        public void ACatTheAccountCannotPayForStaysLockedAndLevelUpNeedsExpAndItems()
        {
            Start();
            var account = Global.account;
            // This is one gem short of the 50-gem price, so the button is disabled and a click on
            // it changes nothing.
            account.money.gem = 49;
            OpenRoom(1);
            Assert.False(game.Get<Button>(Unlock + "/Button_Unlock").interactable);
            Click(Unlock + "/Button_Unlock");
            Assert.True(Shown(Doors + "/1/btn_catslot/slot_cathide"));
            // Going straight to the model, past the disabled button, still leaves the cat at level
            // 0 and the gems at 49.
            Global.model.LevelUp("cat02");
            Assert.Equal(0, Cat("cat02").level);
            Assert.Equal(49, account.money.gem);

            account.money.gem = 500;
            account.money.gold = 499;
            // Gold is the limit here: 499 is refused and exactly 500 is enough. An unknown cat id
            // gives false rather than an exception.
            Assert.False(account.IsEnableLevelUp("cat02"));
            account.money.gold = 500;
            Assert.True(account.IsEnableLevelUp("cat02"));
            Assert.False(account.IsEnableLevelUp("cat99"));

            var cheese = Cat("cat01");

            // Level 2 asks for experience and a bell besides gold.
            Assert.False(account.IsEnableLevelUp("cat01"));
            // Ten hearts, one talk, one walk and two feeds, together with the bell in the bag, are
            // enough for level 2; taking the bell away makes the level-up fail again.
            cheese.exp.gainHeart = 10;
            cheese.exp.talkCount = cheese.exp.walkCount = 1;
            cheese.exp.feedCount = 2;
            Assert.True(account.IsEnableLevelUp("cat01"));
            account.inven.itemz.First(p => p.id == "misc_bell").amount = 0;
            Assert.False(account.IsEnableLevelUp("cat01"));

            cheese.level = 3;
            Assert.False(account.IsEnableLevelUp("cat01"));
        }

        [Fact]
        public void CharactersSpeakWhenClickedAndLeaveWithANotice()
        {
            Start();
            Present(NpcType.GoldBoy);
            // Only one newsboy is out at a time, so with the gold boy present the gem and heart
            // buttons are hidden while the other four are shown.
            Assert.Equal(new[] { true, true, true, false, true, false }, Enumerable.Range(1, 6).Select(i => Shown(Toggle((NpcType)i))));

            // The new cat is hungry: the butler and the peddler have a line for that, the others do not.
            foreach (var (npc, portrait, line) in new[]
            {
                (NpcType.Butler, "npc_butler", "A cat is hungry. Please feed it."),
                (NpcType.CatGod, "npc_catgod", "I watch over every cat."),
                (NpcType.Peddler, "npc_peddler", "Your cat looks hungry. I've got tasty treats!"),
                (NpcType.GoldBoy, "npc_goldboy", "Today's paper is stuffed with gold."),
            })
            {
                Click(Toggle(npc));
                Assert.Equal(portrait, Sprite(Panel(npc) + "/pnl_talk/slot_potrait/img_face"));
                Assert.Equal(line, Text(Panel(npc) + "/pnl_talk/txt_speak"));
            }
            // The butler's toggle is off again once the later characters were clicked, so only the
            // last panel stays open.
            Assert.False(game.Get<UiToggle>(Toggle(NpcType.Butler)).isOn);

            // Seconds turns "mm:ss" or "hh:mm:ss" into a total: "02:30" gives 2*60+30 = 150.
            var catGodLeft = Seconds(Text(CatGod + "/pnl_talk/txt_RemainTime"));
            var boyLeft = Seconds(Text(Panel(NpcType.GoldBoy) + "/pnl_talk/txt_RemainTime"));
            Assert.InRange(catGodLeft, Global.data.commonTable.catGod.disappearMin * 60 - 2, Global.data.commonTable.catGod.disappearMin * 60);
            Elapse(30);
            // Thirty elapsed seconds take 30 or 31 off each countdown, since a second boundary may
            // fall between the two readings.
            Assert.InRange(catGodLeft - Seconds(Text(CatGod + "/pnl_talk/txt_RemainTime")), 30, 31);
            Assert.InRange(boyLeft - Seconds(Text(Panel(NpcType.GoldBoy) + "/pnl_talk/txt_RemainTime")), 30, 31);

            // Moving the last-seen second back 1000 seconds puts the peddler past his stay. One
            // frame then hides him and shows his notice.
            Global.account.lobby.peddlerLastSec -= 1000;
            game.Frame();
            Assert.False(Shown(Toggle(NpcType.Peddler)));
            Assert.True(Shown(SystemMsg));
            Assert.Equal("The peddler has moved on.", Text(Msg));
        }

        [Theory]
        [InlineData(NpcType.Butler, "sick", "SPEAK/3")]
        [InlineData(NpcType.Butler, "hungry", "SPEAK/4")]
        [InlineData(NpcType.Butler, "event", "SPEAK/5")]
        [InlineData(NpcType.Butler, "achieve", "SPEAK/6")]
        [InlineData(NpcType.Butler, "job", "SPEAK/7")]
        [InlineData(NpcType.Butler, "mileage", "SPEAK/8")]
        [InlineData(NpcType.Butler, "none", "SPEAK/2")]
        [InlineData(NpcType.CatGod, "hungry", "SPEAK/12")]
        [InlineData(NpcType.CatGod, "job", "SPEAK/11")]
        [InlineData(NpcType.Peddler, "sick", "SPEAK/15")]
        [InlineData(NpcType.Peddler, "event", "SPEAK/14")]
        public void TheLineIsForTheFirstSituationThatHoldsAndTheCharacterHasALineFor(NpcType npc, string first, string key)
        {
            Start();
            // After this, second 1, which the "job" case below uses as a job's start, lies 600
            // seconds in the past.
            Elapse(600);
            Present(NpcType.None);
            var account = Global.account;
            var cat = account.house.braralio[0];
            // Idle and half-fed, the cat starts the loop in none of the situations, so only those
            // the loop applies hold.
            cat.state.type = CatStateType.Idle;
            cat.hunger = 50;
            // The newsboy's speak is left out because Present(NpcType.None) brings no newsboy.
            foreach (var speak in new[] { account.lobby.butlerSpeak, account.lobby.catGodSpeak, account.lobby.peddlerSpeak })
                speak.seed = 3;
            // The situation named and every one after it hold; the first that this character speaks of wins.
            foreach (var situation in Situations.SkipWhile(p => p != first))
            {
                switch (situation)
                {
                    case "sick": cat.state.type = CatStateType.Sick; break;
                    case "hungry": cat.hunger = 0; break;
                    // A cat already made sick keeps its sick state, so the sick case is not
                    // overwritten by the event case that follows it.
                    case "event": if (cat.state.type != CatStateType.Sick) cat.state.type = CatStateType.Talk; break;
                    case "achieve": account.hall.achievez.First(p => p.id == 1).ammount = 1; break;
                    case "job": account.office.jobz[0].startSec = 1; break;
                    // Twenty is the first mileage level's need, as the "50 / 20" gauge in the
                    // mileage test shows.
                    case "mileage": account.lobby.elapsedMileage = 20; break;
                }
            }
            Click(Toggle(npc));
            // The expected line comes from the locale table by key, so a change of wording in the
            // texts does not break the test.
            Assert.Equal(Global.ViewUtil.GetLocaleText(key), Text(Panel(npc) + "/pnl_talk/txt_speak"));
        }

        [Theory]
        [InlineData(NpcType.CatGod, "The Cat God has left.")]
        [InlineData(NpcType.GemBoy, "The gem newsboy has gone home.")]
        [InlineData(NpcType.GoldBoy, "The gold newsboy has gone home.")]
        [InlineData(NpcType.HeartBoy, "The heart newsboy has gone home.")]
        public void ACharacterLeavingWhileShownGivesItsNotice(NpcType npc, string notice)
        {
            Start();
            // The cat-god case still needs some newsboy argument, so the gem boy is used; each
            // newsboy case presents itself.
            Present(npc == NpcType.CatGod ? NpcType.GemBoy : npc);
            Assert.True(Shown(Toggle(npc)));
            var lobby = Global.account.lobby;
            // Pushing the right last-seen second back 1000 seconds ends that character's stay
            // before the next frame.
            if (npc == NpcType.CatGod)
                lobby.catGodLastSec -= 1000;
            else
                lobby.newsboyLastSec -= 1000;
            game.Frame();
            Assert.False(Shown(Toggle(npc)));
            Assert.Equal(notice, Text(Msg));
        }

        [Fact]
        public void TheCatGodComesAtItsNextTimeAndPeddlerAndNewsboyByTheClock()
        {
            Start();
            var lobby = Global.account.lobby;
            var table = Global.data.commonTable;
            lobby.isCatGodOpened = false;
            // The cat god is closed and due in 100 seconds. Five frames do not reach that time,
            // while Elapse(101) passes it.
            lobby.catGodNextSec = Global.model.GetCurSec() + 100;
            game.Frame(5);
            Assert.False(Shown(Toggle(NpcType.CatGod)));
            Elapse(101);
            Assert.True(Shown(Toggle(NpcType.CatGod)));
            Assert.InRange(Global.model.GetCurSec() - lobby.catGodLastSec, 0, 1);
            // The new gap to the next visit lies between appearMin.min and appearMin.max - 1
            // minutes, in seconds.
            Assert.InRange(lobby.catGodNextSec - lobby.catGodLastSec, table.catGod.appearMin.min * 60, (table.catGod.appearMin.max - 1) * 60);

            DateTime before, after;
            // Flags are reset on each try so every Frame decides afresh. The loop repeats until
            // the frame ran within one wall-clock minute, so nowMin is the minute the game read.
            do
            {
                lobby.isPedderOpened = false;
                lobby.newsboyLastType = NpcType.None;
                lobby.newsboyLastSec = 0;
                before = DateTime.Now;
                game.Frame();
                after = DateTime.Now;
            } while (before.Minute != after.Minute);
            // This is the number of minutes since local midnight; for example, 14:05 gives 845.
            var nowMin = before.Hour * 60 + before.Minute;
            // These are the windows open now, where a start a satisfies a ≤ nowMin < a +
            // disappearMin. For example, a start of 840 with a 10-minute stay is open at 845 but
            // not at 850.
            var peddlerStart = table.peddler.appearMinz.Where(a => a <= nowMin && nowMin < a + table.peddler.disappearMin).ToArray();
            var newsboyStart = table.newsboy.appearMinz.Where(a => a <= nowMin && nowMin < a + table.newsboy.disappearMin).ToArray();
            Assert.Equal(peddlerStart.Any(), lobby.isPedderOpened);
            Assert.Equal(newsboyStart.Any(), lobby.newsboyLastType != NpcType.None);
            if (peddlerStart.Any())
                Assert.InRange(Global.model.GetCurSec() - lobby.peddlerLastSec - ((nowMin - peddlerStart[0]) * 60 + before.Second), -1, 1);

            // A newsboy whose ad was watched does not come back before his time is over, whatever the clock says.
            lobby.newsboyLastType = NpcType.None;
            // With last-seen set to now the newsboy counts as just gone, so no newsboy is picked
            // even inside a clock window.
            lobby.newsboyLastSec = Global.model.GetCurSec();
            game.Frame(5);
            Assert.Equal(NpcType.None, lobby.newsboyLastType);
        }

        [Fact]
        public void PeddlerShowsAGoodAndSellsIt()
        {
            Start();
            Present(NpcType.None);
            // Slot 2 holds the medicine good whose texts are checked below; its price and stock
            // come from the data rather than being fixed in the test.
            var product = Global.account.lobby.peddlerProductz[2].data;
            var price = product.price.gold;
            var pills = Count("med_pill");

            Click(Toggle(NpcType.Peddler));
            Click(Goods + "/2");
            game.SetShown(Info, true);
            Assert.Equal("Cat Medicine", Text(Info + "/pnl_iteminfo/item_name/txt_itemname"));
            Assert.Equal("Consumables", Text(Info + "/pnl_iteminfo/item_type/txt_itemtype"));
            Assert.Equal("Helps a sick cat get better.", Text(Info + "/item_desc/txt_itemdesc"));
            Assert.Equal(Money(price), Text(Info + "/pnl_iteminfo/item_price/txt_price"));
            Assert.True(Shown(Info + "/pnl_iteminfo/item_price/txt_price/img_pricegold"));
            Assert.Equal(product.itemStock.ToString(), Text(Info + "/slot_item/img_item/img_stack/txt_stack"));

            Click(Info + "/btn_group/btn_buy");
            Assert.False(Shown(Info));
            // The new account starts with 2,000 gold, so the bar shows 2,000 minus the good's
            // price.
            Assert.Equal(Money(2000 - price), Text(Bar + "/pnl_gold/Text"));
            Assert.True(Shown(Goods + "/2/border_soldout"));
            // A sold-out slot gets its sold-out border and can no longer be selected.
            Assert.False(game.Get<UiToggle>(Goods + "/2").interactable);
            Assert.True(Saved().lobby.peddlerProductz[2].isSoldOut);
            Assert.Equal(pills + product.itemStock, Count("med_pill"));
        }

        [Fact]
        public void PeddlerWithoutEnoughCurrencySaysSoAndSellsNothing()
        {
            Start();
            Present(NpcType.None);
            var account = Global.account;
            // Ten gold is below the price, so the buy shows a notice and leaves gold, pills and
            // the sold-out flag unchanged.
            account.money.gold = 10;
            var pills = Count("med_pill");

            Click(Toggle(NpcType.Peddler));
            Click(Goods + "/2");
            game.SetShown(Info, true);
            Click(Info + "/btn_group/btn_buy");
            Assert.Equal("You don't have enough currency.", Text(Msg));
            Assert.Equal(10, account.money.gold);
            Assert.Equal(pills, Count("med_pill"));
            Assert.False(account.lobby.peddlerProductz[2].isSoldOut);
            // The selection is cleared: a second tap finds the info panel closed.
            Assert.False(Shown(Info));
            // A tap on the closed panel's buy button changes nothing, as the unchanged gold and
            // pill count checked later show.
            Click(Info + "/btn_group/btn_buy");

            // The model itself refuses a sold-out good and a slot that does not exist.
            account.money.gold = 2000;
            account.lobby.peddlerProductz[2].isSoldOut = true;
            Global.model.BuyAtPeddler(2);
            // Index PEDDLER_SLOTZ.Length is one past the last slot and is refused just like the
            // sold-out one, with gold left at 2000.
            Global.model.BuyAtPeddler(ConstValue.PEDDLER_SLOTZ.Length);
            Assert.Equal(2000, account.money.gold);
            Assert.Equal(pills, Count("med_pill"));
        }

        [Fact]
        public void SpentGemsFillTheMileageAndTheCatGodPaysTheReward()
        {
            Start();
            UnlockMocha();
            Elapse(2);
            Assert.True(Shown(Toggle(NpcType.CatGod)));
            // Unlocking Mocha spent 50 gems against a first level needing 20. The gauge shows "50
            // / 20" and its fill is at the full 1.
            Assert.Equal("50 / 20", Text(Mileage + "/fill_area/fill/Text"));
            Assert.Equal(1f, game.Get<Image>(Mileage + "/fill_area/fill").fillAmount);

            Click(Toggle(NpcType.CatGod));
            Click(Mileage + "/btn_reward");
            Assert.True(Shown(Reward + "/pnl_reward_item"));
            Assert.Equal("Gem Pouch", Text(Reward + "/pnl_reward_item/Text"));
            Assert.Equal("icon_pocket_gem", Sprite(Reward + "/pnl_reward_item/img_item"));
            // The reward takes the level's 20 from the 50, leaving 30, against the next level's
            // need of 50.
            Assert.Equal("30 / 50", Text(Mileage + "/fill_area/fill/Text"));
            var saved = Saved();
            Assert.Equal(1, saved.lobby.curMileageLv);
            Assert.Equal(2, Count("pocket_gem"));

            Click(Reward);
            Click(Mileage + "/btn_reward");
            // Thirty is short of fifty, so the reward is refused with a notice and both mileage
            // and level stay as they were.
            Assert.Equal("You don't have enough mileage.", Text(Msg));
            Assert.Equal(30, Global.account.lobby.elapsedMileage);
            Assert.Equal(1, Global.account.lobby.curMileageLv);
        }

        [Fact]
        public void MileageEndsAfterTheLastLevel()
        {
            Start();
            var account = Global.account;
            // A level equal to the table's length lies past the last level. Even 500 mileage then
            // pays nothing, and the gauge is hidden.
            account.lobby.curMileageLv = Global.data.mileagez.Length;
            account.lobby.elapsedMileage = 500;
            Assert.False(account.IsEnableFinishMileage());
            Global.model.FinishMileage();
            Assert.Equal(500, account.lobby.elapsedMileage);
            Global.message.RefreshLobby();
            game.Settle();
            Assert.False(game.Find(Mileage).activeSelf);
        }

        [Fact]
        public void TheNewsboysAdWaitsUntilReadyThenPaysAndHeLeaves()
        {
            Start();
            Present(NpcType.GemBoy);
            Click(Toggle(NpcType.GemBoy));
            Click(Panel(NpcType.GemBoy) + "/btn_ad");
            Assert.Equal("No ad is ready yet. Please try again soon.", Text(Msg));
            // With no ad ready the newsboy stays and his panel is closed again. The system message
            // must be dismissed before he is clicked once more.
            Assert.False(game.Get<UiToggle>(Toggle(NpcType.GemBoy)).isOn);
            Assert.True(Shown(Toggle(NpcType.GemBoy)));
            Click(SystemMsg);

            AdsTestHooks.MakeReady(ShowResult.Finished);
            Click(Toggle(NpcType.GemBoy));
            Click(Panel(NpcType.GemBoy) + "/btn_ad");
            Assert.True(Shown(Reward + "/pnl_reward_gem"));
            // The finished ad pays 5 gems, so 500 becomes 505 and the newsboy leaves.
            Assert.Equal("5", Text(Reward + "/pnl_reward_gem/txt_gem"));
            Assert.Equal("Thanks for watching! Here's your reward.", Text(Reward + "/Panel/Text"));
            Assert.Equal("505", Text(Bar + "/pnl_gem/Text"));
            Assert.False(Shown(Toggle(NpcType.GemBoy)));
            Assert.Equal(NpcType.None, Global.account.lobby.newsboyLastType);
            // Gems gained from the ad do not add to the mileage.
            Assert.Equal(0, Global.account.lobby.elapsedMileage);
        }

        [Theory]
        [InlineData(NpcType.GoldBoy, ShowResult.Finished, "pnl_reward_gold/txt_gold", "100")]
        [InlineData(NpcType.HeartBoy, ShowResult.Finished, "pnl_reward_heart/txt_heart", "10")]
        [InlineData(NpcType.HeartBoy, ShowResult.Skipped, null, null)]
        public void TheAdsResultAndTheNewsboysTypeDecideTheReward(NpcType boy, ShowResult result, string rewardText, string amount)
        {
            Start();
            Present(boy);
            var money = Global.account.money;
            // The tuple of all three currencies lets a single comparison show that only the
            // expected one changed.
            var before = (money.gem, money.gold, money.heart);
            AdsTestHooks.MakeReady(result);
            Click(Toggle(boy));
            Click(Panel(boy) + "/btn_ad");
            // A null reward marks the skipped-ad case: a notice, no money in any currency, and the
            // newsboy stays.
            if (rewardText == null)
            {
                Assert.Equal("No reward, since the ad wasn't finished.", Text(Msg));
                Assert.Equal(before, (money.gem, money.gold, money.heart));
                Assert.True(Shown(Toggle(boy)));
                return;
            }
            Assert.Equal(amount, Text(Reward + "/" + rewardText));
            var gained = (money.gem - before.gem, money.gold - before.gold, money.heart - before.heart);
            Assert.Equal(boy == NpcType.GoldBoy ? (0, 100, 0) : (0, 0, 10), gained);
        }

        [Fact]
        public void ANameOfOneToSixteenBytesIsSavedFromTheLobbyInputAndSurvivesARestart()
        {
            Start();
            Assert.False(game.Get<Button>(Enter).interactable);
            // The limit is 1 to 16 bytes, not characters. Each Hangul syllable takes 3 bytes in
            // UTF-8, so five take 15 and are allowed while six take 18 and are refused. Sixteen
            // ASCII letters fit, seventeen do not, and an empty name is refused.
            foreach (var (name, isAllowed) in new[]
            {
                ("a", true), ("", false), ("abcdefghijklmnopq", false), ("가나다라마바", false), ("가나다라마", true),
                ("abcdefghijklmnop", true),
            })
            {
                game.Type(NameInput, name);
                Assert.True(isAllowed == game.Get<Button>(Enter).interactable, name);
            }
            // The last name typed, sixteen letters, leaves Enter enabled, so this click saves it.
            Click(Enter);
            Assert.Equal("abcdefghijklmnop", Saved().hall.playerName);

            // Seventeen letters disable Enter, so the click saves nothing and the restart on the
            // same save folder still reads the sixteen-letter name.
            game.Type(NameInput, "abcdefghijklmnopq");
            Click(Enter);
            Start();
            Assert.Equal("abcdefghijklmnop", Global.account.hall.playerName);
        }

        [Fact]
        public void TestClearReplacesTheAccountWithANewOne()
        {
            Start();
            UnlockMocha();
            game.Type(NameInput, "Kitty Keeper");
            Click(Enter);
            var createTick = Global.account.createTick;

            // testClear starts a new account: 500 gems, 2,000 gold, Mocha locked again, and the
            // save marked as created with a later creation tick.
            Click(L + "/testClear");
            Assert.Equal("500", Text(Bar + "/pnl_gem/Text"));
            Assert.Equal("2,000", Text(Bar + "/pnl_gold/Text"));
            Assert.True(Shown(Doors + "/1/btn_catslot/slot_cathide"));
            Assert.False(Shown(Doors + "/1/btn_catslot/img_catface"));

            var saved = Saved();
            Assert.True(saved.inCreated);
            Assert.True(saved.createTick > createTick);
            Assert.Equal(new[] { 1, 0 }, saved.house.braralio.Select(p => p.level));
            Assert.Equal(string.Empty, saved.hall.playerName);
            Assert.Equal(0, saved.lobby.elapsedMileage);
            Assert.Equal(5, saved.inven.itemz.First(p => p.id == "food_tuna").amount);
        }
    }
}
