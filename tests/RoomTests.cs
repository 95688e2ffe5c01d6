/*
 * Exercises the room, inventory, item use, level-up and memo features end to end in xunit. Each
 * test calls Start, then acts either by clicking scene paths built from the constants below or by
 * calling Global.model directly. It then checks both the displayed text and the account, often
 * re-read through Saved to confirm the change was stored. Helpers look cats and items up in
 * Global.account by id, and Elapse advances game time so house refreshes and memo timers run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using K = Braralio.LocalePreserveKey;
using S = Braralio.CatStateType;

namespace Braralio.Tests;

/// <summary>Job 9 (room), job 10 (inventory), job 11 (use items), job 15 (level up), job 17 (memos and letters).</summary>
public class RoomTests : GameTest
{
    /// <summary>
    /// Each path is built by appending to a shorter one, so moving a parent node in the scene means
    /// editing only the constant that names it.
    /// </summary>
    const string Field = "RoomField/Root", Top = Room + "/TopPnl", Info = Top + "/tpnl_roominfo", Bars = Top + "/tpnl_progress";
    const string LevelUp = Bars + "/pnl_catinfo", Profile = Info + "/pnl_profile", Shortcut = Room + "/SubBotPnl";
    const string Filters = Inven + "/pnl_filter/Viewport/Content", Letters = Profile + "/pnl_letterlist/img_bg";
    const string RoomNo = Info + "/pnl_room_number/txt_roomnumber", CatName = Info + "/pnl_catname/txt_catname";
    const string Lv = Bars + "/pnl_catlevel/pnl_text/Text/txt_level", Rate = Bars + "/pnl_catlevel/gage_level/pnl_ratio/txt_ratio";
    const string Hunger = Bars + "/pnl_hunger/gage_hunger/pnl_ratio/txt_ratio";
    const string Gold = Top + "/pnl_currency/pnl_gold/Text", Gem = Top + "/pnl_currency/pnl_gem/Text", Heart = Top + "/pnl_currency/pnl_heart/Text";
    const string Acts = LevelUp + "/pnl_needaction/pnl_list", LvBtn = LevelUp + "/pnl_lvinfo_title/btn_levelup";
    const string Btns = InvenInfo + "/btn_group", UseBtn = Btns + "/btn_use", Guide = InvenInfo + "/pnl_use_guide/txt_guide";
    const string ItemName = InvenInfo + "/pnl_iteminfo/item_name/txt_itemname", ItemType = InvenInfo + "/pnl_iteminfo/item_type/txt_itemtype";
    const string Speak = Popups + "/popup_furniture_feedback", Letter = Popups + "/popup_letter";
    const string FoodLine = Popups + "/popup_food/pnl_foodfeedback/txt_speak";

    /// <summary>
    /// These return the live account objects, so a test can change hunger, state, amounts or
    /// equipment before acting; cat01 is the first room's cat, stored at house.braralio[0].
    /// </summary>
    static CatInfo Cat(string id = "cat01") => Global.account.house.braralio.First(id);
    static ItemSlotInfo Item(string id) => Global.account.inven.itemz.First(id);
    /// <summary>
    /// The tests pair this flag with the guide text to check that a blocked use is both disabled
    /// and explained.
    /// </summary>
    bool UseEnabled => game.Get<Button>(UseBtn).interactable;
    float CameraX => game.Find("Main Camera").transform.position.x;
    /// <summary>
    /// Maps each path through Text so several fields can be compared in one array assertion.
    /// </summary>
    string[] Texts(params string[] paths) => paths.Select(Text).ToArray();
    /// <summary>
    /// Reads the right-hand text of a row in the profile detail list; the tests read row 4 for an
    /// activity, row 7 for the room remark, and rows 8 and 9 for the friends.
    /// </summary>
    string Detail(int row) => Text(Profile + "/pnl_detail/pnl_list (" + row + ")/txt_right/Text");
    /// <summary>
    /// Joins the two values as "current/need", e.g. "60/100" for 60 gold held against 100 required.
    /// </summary>
    string Need(string path) => Text(path + "/txt_current") + "/" + Text(path + "/txt_need");
    /// <summary>
    /// Negative dx moves to the next room and positive dx moves back, as the first test shows.
    /// </summary>
    void Swipe(float dx) => game.Drag(Field + "/Slide", dx);
    void OpenInventory() => Click(Room + "/BotPnl/tbtn_inventory");

    // Keeps the house refresh away so hunger stays where the test put it.
    static void HoldHouse() => Global.account.house.lastRefreshSec = int.MaxValue / 2;

    /// <summary>
    /// Clicks the second door's cat slot, then confirms in the unlock popup, so a second live cat,
    /// Mocha (cat02), exists.
    /// </summary>
    void UnlockMocha()
    {
        Click(Doors + "/1/btn_catslot");
        Click("LobbyOverlay/Root/pnl_cat_unlock/Popup_Bg/Button_Unlock");
    }

    /// <summary>
    /// Keeps only active children, so slots hidden by the current filter are left out; the order
    /// follows the hierarchy.
    /// </summary>
    List<string> Listed()
    {
        var list = game.Find(InvenSlots).transform;
        return Enumerable.Range(0, list.childCount).Select(list.GetChild).Where(t => t.gameObject.activeSelf)
            .Select(t => t.Find("ItemName").GetComponent<Text>().text).ToList();
    }

    // Taps the slot (index in the shown list) and shows the info panel, as the editor wiring does.
    void SelectSlot(int index)
    {
        var slot = InvenSlots + "/#" + index;
        // A slot that is already on would switch off on a single click, so it is cleared first and
        // the next click selects it afresh.
        if (game.Get<Toggle>(slot).isOn)
            Click(slot);
        Click(slot);
        game.SetShown(InvenInfo, true);
    }

    /// <summary>
    /// The index comes from GetHavedItemz, so it only matches the shown slots when the unfiltered
    /// list (filter #0) is shown; an item that is not held gives index -1.
    /// </summary>
    void Select(string itemId) => SelectSlot(Global.account.inven.GetHavedItemz().ToList().FindIndex(p => p.id == itemId));

    /// <summary>
    /// Presses the use button without checking that it is interactable; the tests check UseEnabled
    /// separately beforehand.
    /// </summary>
    void Use(string itemId)
    {
        Select(itemId);
        Click(UseBtn);
    }

    [Fact]
    public void TheRoomShowsTheCatItsFurnitureAndPoseAndASwipeMovesBetweenLiveCats()
    {
        Start();
        UnlockMocha();
        // The rug is equipped in the model before the room opens, so the field shows it without
        // going through the inventory.
        Item("rug_round").equipCatId = "cat01";
        OpenRoom(0);

        // Currencies are shown with thousands separators, e.g. 1500 gold reads "1,500".
        Assert.Equal(new[] { "Room 101", "Cheese", "1", "0%", "0%", "450", "1,500", "50" },
            Texts(RoomNo, CatName, Lv, Rate, Hunger, Gem, Gold, Heart));
        Assert.True(Shown(Field + "/Rug/rug_round"));
        Assert.True(Shown(Field + "/Wallpaper/def_wallpaper"));
        Assert.True(Shown(Field + "/Cat/cheese/idle"));

        // A new cat has hunger 0, so the first house refresh makes it hungry.
        Elapse(6);
        Assert.True(Shown(Field + "/Cat/cheese/hungry"));
        Assert.False(Shown(Field + "/Cat/cheese/idle"));
        Assert.Equal("bubble_hungry", game.Get<Image>(Field + "/Event/EventBubble").sprite.name);
        Assert.True(Shown(Field + "/Event/EventBubble"));

        // With two live cats, the first left swipe reaches Room 102 and the second has nowhere
        // further to go, so the room stays the same.
        Swipe(-400);
        Assert.Equal(new[] { "Room 102", "Mocha" }, Texts(RoomNo, CatName));
        Swipe(-400);
        Assert.Equal("Room 102", Text(RoomNo));
        // Once the wait is over, the camera has settled at x 700 for the second room and x 0 for
        // the first.
        game.Wait(2);
        Assert.Equal(700f, CameraX);

        Swipe(400);
        Assert.Equal("Room 101", Text(RoomNo));
        Swipe(400);
        Assert.Equal("Room 101", Text(RoomNo));
        game.Wait(2);
        Assert.Equal(0f, CameraX);
    }

    [Fact]
    public void TheInventoryFiltersShowsDetailsAndEquipsAndTakesOffFurniture()
    {
        Start();
        // One square rug is added so the Rug filter lists two rugs.
        Item("rug_square").amount = 1;
        OpenRoom(0);
        OpenInventory();

        // One filter button exists for each ConstValue.FILTERZ entry.
        Assert.Equal(ConstValue.FILTERZ.Length, game.Find(Filters).transform.childCount);
        Assert.Equal(10, Listed().Count);
        // Filter #1 lists only the two foods, filter #4 lists nothing here, and filter #6 is Rug.
        Click(Filters + "/#1");
        Assert.Equal(new[] { "Tuna Can", "Chicken Breast" }, Listed());
        Click(Filters + "/#4");
        Assert.Empty(Listed());
        Click(Filters + "/#6");
        Assert.Equal("Rug", Text(Filters + "/#6/Text"));
        Assert.Equal(new[] { "Round Rug", "Checkered Rug" }, Listed());

        SelectSlot(0);
        Assert.Equal(new[] { "Round Rug", "Rug", "A soft round rug." }, Texts(ItemName, ItemType, InvenInfo + "/item_desc/txt_itemdesc"));
        // A rug shows no stack badge and no use button; furniture is equipped rather than used.
        Assert.False(Shown(InvenInfo + "/slot_item/img_item/img_stack"));
        Assert.False(Shown(UseBtn));

        // Equipping places the rug in the field, opens the cat's reaction popup and marks the
        // slot; clicking the popup closes it.
        Click(Btns + "/btn_equip");
        Assert.True(Shown(Field + "/Rug/rug_round"));
        Assert.True(Shown(Speak));
        Assert.Equal(new[] { "Cheese", "Round and fluffy." },
            Texts(Speak + "/pnl_for_furniture_feedback/slot_potrait/img_nametag/txt_name", Speak + "/pnl_for_furniture_feedback/txt_speak"));
        Assert.True(Shown(InvenSlots + "/#0/img_itembg/img_equipmark"));
        Click(Speak);

        // Equipping the square rug clears the round rug's equipCatId, so only one rug is equipped
        // per cat, and a single rug leaves roomGrade at 0.
        SelectSlot(1);
        Click(Btns + "/btn_equip");
        Assert.True(Shown(Field + "/Rug/rug_square"));
        var saved = Saved();
        Assert.Empty(saved.inven.itemz.First(p => p.id == "rug_round").equipCatId);
        Assert.Equal("cat01", saved.inven.itemz.First(p => p.id == "rug_square").equipCatId);
        Assert.Equal(0, saved.house.braralio[0].roomGrade);

        // Selecting an equipped item hides the equip button; taking it off restores def_rug and
        // clears every equipCatId.
        SelectSlot(1);
        Assert.False(Shown(Btns + "/btn_equip"));
        Click(Btns + "/btn_takeoff");
        Assert.True(Shown(Field + "/Rug/def_rug"));
        Assert.All(Saved().inven.itemz, p => Assert.Empty(p.equipCatId));

        // Switching back to filter #0 lets Select's index into GetHavedItemz line up with the
        // shown slots.
        Click(Filters + "/#0");
        Select("food_tuna");
        Assert.Equal(new[] { "Food", "5" }, Texts(ItemType, InvenInfo + "/slot_item/img_item/img_stack/txt_stack"));
    }

    [Fact]
    public void UsingItemsFeedsPlaysHealsOpensPocketsAndRenames()
    {
        Start();
        OpenRoom(0);
        // The first house refresh makes the new cat hungry; HoldHouse then blocks further
        // refreshes so later hunger values depend only on item use.
        Elapse(6);
        HoldHouse();
        OpenInventory();

        // A hungry cat cannot play, so the toy is disabled with a reason.
        Select("toy_fishrod");
        Assert.False(UseEnabled);
        Assert.Equal("Too hungry to play.", Text(Guide));

        Use("food_tuna");
        Assert.True(Shown(Popups + "/popup_food"));
        // One tuna gives a score of 4.5, hunger 40% and raises hearts from 50 to 60.
        Assert.Equal(new[] { "Tuna! My favorite!", "4.5", "40%", "60" },
            Texts(FoodLine, Popups + "/popup_food/pnl_food/main_food/gage/txt_score", Hunger, Heart));
        // The back key closes a room popup through its own button.
        game.Key("escape");
        Assert.False(Shown(Popups + "/popup_food"));
        // Together with the first tuna this makes three feeds, and gainHeart sums 10 for each tuna
        // and 7 for the chicken; tuna becomes best and chicken worst, and achievement 1 counts
        // once.
        Use("food_chicken");
        Use("food_tuna");
        var cat = Saved().house.braralio[0];
        Assert.Equal((3, 10 + 7 + 10), (cat.exp.feedCount, cat.exp.gainHeart));
        Assert.Equal(("food_tuna", "food_chicken"), (cat.favorite.bestFoodId, cat.favorite.worstFoodId));
        Assert.Equal(1, Saved().hall.achievez.First(p => p.id == 1).ammount);
        Assert.NotEqual(S.Hungry, cat.state.type);

        // After three feeds the cat is over the eating limit, so food is now blocked.
        Select("food_chicken");
        Assert.False(UseEnabled);
        Assert.Equal("Too full to eat any more.", Text(Guide));

        Use("toy_fishrod");
        Assert.True(Shown(Popups + "/popup_toy/toyGroup/toy_fishrod/catGroup/cheese"));
        // Hunger reads 90% after the three feeds and the toy.
        Assert.Equal("90%", Text(Hunger));

        Select("med_pill");
        Assert.False(UseEnabled);
        Assert.Equal("This cat is healthy and needs no medicine.", Text(Guide));
        // Sickness is set directly so the pill becomes usable; the guide panel is hidden while use
        // is allowed.
        Cat().state.type = S.Sick;
        Select("med_pill");
        Assert.True(UseEnabled);
        Assert.False(Shown(InvenInfo + "/pnl_use_guide"));
        Click(UseBtn);
        Assert.Equal("Cat Medicine", Text(Popups + "/popup_drug/pnl_drug/Text"));
        Assert.NotEqual(S.Sick, Saved().house.braralio[0].state.type);

        // The gold pocket adds between 50 and 149 gold, and the popup reports the exact amount
        // gained.
        var gold = Global.account.money.gold;
        Use("pocket_gold");
        var found = Global.account.money.gold - gold;
        Assert.InRange(found, 50, 149);
        Assert.Equal("You found " + found + " gold!", Text(Popups + "/popup_goldpk/pnl_sysMsg/txt_toy"));
        var gem = Global.account.money.gem;
        Use("pocket_gem");
        Assert.Equal("You found " + (Global.account.money.gem - gem) + " gems!", Text(Popups + "/popup_gempk/pnl_sysMsg/txt_toy"));

        // The rename ticket opens the naming popup; entering a name renames the cat in the room
        // and in the saved data, and uses up the only ticket.
        Use("ticket_rename");
        Assert.True(Shown(Popups + "/popup_cat_naming"));
        game.Type(Popups + "/popup_cat_naming/pnl_for_input/InputField", "Tofu");
        Click(Popups + "/popup_cat_naming/pnl_for_input/InputField/btn_enter");
        Assert.False(Shown(Popups + "/popup_cat_naming"));
        Assert.Equal("Tofu", Text(CatName));
        Assert.Equal("Tofu", Saved().house.braralio[0].name);
        Assert.Equal(0, Saved().inven.itemz.First(p => p.id == "ticket_rename").amount);
    }

    [Theory]
    [InlineData("food_tuna", S.Idle, 79f, K.NONE)]
    [InlineData("food_tuna", S.Idle, 80f, K.DISABLE_FOOD_WHY_OVEREAT)]
    [InlineData("food_tuna", S.Sick, 0f, K.DISABLE_FOOD_WHY_SICK)]
    [InlineData("toy_fishrod", S.Idle, 50f, K.NONE)]
    [InlineData("toy_fishrod", S.Hungry, 50f, K.DISABLE_TOY_WHY_HUNGRY)]
    [InlineData("toy_fishrod", S.Sick, 50f, K.DISABLE_TOY_WHY_SICK)]
    [InlineData("med_pill", S.Idle, 50f, K.DISABLE_DRUG_WHY_NORMAL)]
    [InlineData("med_pill", S.Sick, 50f, K.NONE)]
    [InlineData("pocket_gold", S.Sick, 90f, K.NONE)]
    public void AnItemIsUsedOnlyWhenTheCatsStateAllowsIt(string itemId, S state, float hunger, K reason)
    {
        Start();
        var cat = Cat();
        cat.state.type = state;
        cat.hunger = hunger;
        var amount = Item(itemId).amount;

        // K.NONE means allowed; any other value is the reason. UseItem takes one unit only when
        // allowed and leaves the amount unchanged otherwise.
        Assert.Equal(reason, Global.account.IsEnableUseAtInven(itemId, cat));
        Global.model.UseItem("cat01", itemId);
        Assert.Equal(reason == K.NONE ? amount - 1 : amount, Item(itemId).amount);
    }

    [Theory]
    [InlineData("food_tuna", "food_tuna", "")]
    [InlineData("food_tuna,food_tuna", "food_tuna", "")]
    [InlineData("food_tuna,food_chicken", "food_tuna", "food_chicken")]
    [InlineData("food_chicken,food_tuna", "food_tuna", "food_chicken")]
    [InlineData("food_tuna,food_chicken,food_salmon,food_milk", "food_salmon", "food_milk")]
    public void EachFeedCountsAndKeepsTheBestAndWorstFoodByScore(string feeds, string best, string worst)
    {
        Start();
        var cat = Cat();
        foreach (var food in feeds.Split(','))
        {
            // Nine in stock means no feed runs out, and resetting hunger to 0 before each feed
            // keeps the overeat limit from blocking it.
            Item(food).amount = 9;
            cat.hunger = 0;
            Global.model.UseItem("cat01", food);
        }

        // The ids may be unset, so null is compared as "".
        Assert.Equal((best, worst), (cat.favorite.bestFoodId ?? "", cat.favorite.worstFoodId ?? ""));
        // Per-food counts built from the feed list are compared with eatenFoodz regardless of
        // order, and their sum must equal exp.feedCount.
        var counts = feeds.Split(',').GroupBy(p => p).ToDictionary(g => g.Key, g => g.Count());
        Assert.Equal(counts.OrderBy(p => p.Key), cat.eatenFoodz.ToDictionary(p => p.foodId, p => p.feedCount).OrderBy(p => p.Key));
        Assert.Equal(counts.Values.Sum(), cat.exp.feedCount);
    }

    [Fact]
    public void TheRoomGradeFollowsTheEquippedScoresAndOnlyFurnitureIsEquipped()
    {
        Start();
        foreach (var id in new[] { "rug_square", "window_arch", "catbed_cushion" })
            Item(id).amount = 1;
        OpenRoom(0);

        // Food cannot be equipped, so its equipCatId stays empty.
        Global.model.EquipItem("cat01", "food_tuna");
        Assert.Empty(Item("food_tuna").equipCatId);

        // cat01's scores: window 92, bed 95, round rug 82: 269 * 5 / 12 / 100 = 1.12.
        Global.model.EquipItem("cat01", "window_arch");
        Global.model.EquipItem("cat01", "catbed_cushion");
        Global.model.EquipItem("cat01", "rug_round");
        // The bed has the highest of the three scores, so it becomes bestEquipId.
        Assert.Equal((1, "catbed_cushion"), (Cat().roomGrade, Cat().favorite.bestEquipId));

        // The square rug (35) replaces the round one: 222 * 5 / 12 / 100 = 0.93.
        Global.model.EquipItem("cat01", "rug_square");
        Assert.Empty(Item("rug_round").equipCatId);
        Assert.Equal((0, "catbed_cushion"), (Cat().roomGrade, Cat().favorite.bestEquipId));

        // Re-equipping the round rug restores grade 1, and removing the bed drops it back to 0.
        Global.model.EquipItem("cat01", "rug_round");
        Assert.Equal(1, Cat().roomGrade);
        Global.model.TakeoffItem("catbed_cushion");
        Assert.Equal(0, Cat().roomGrade);
        // Settle lets the field redraw the default bed and the detail row's room remark.
        game.Settle();
        Assert.True(Shown(Field + "/Catbed/def_catbed"));
        Assert.Equal("The room feels a bit bare.", Detail(7));
    }

    [Fact]
    public void TheLevelUpPanelShowsEachRequirementAndConfirmingRaisesTheLevel()
    {
        Start();
        // Talks and walks come from the cat's events (job 16); they are set here.
        Cat().exp = new CatExpInfo { gainHeart = 10, talkCount = 1, walkCount = 1, feedCount = 1 };
        // With 60 gold against 100 required, gold is one unmet need.
        Global.account.money.gold = 60;
        OpenRoom(0);
        game.SetShown(LevelUp, true);

        Assert.Equal(new[] { "87%", "Bond 87%" }, Texts(Rate, LevelUp + "/pnl_lvinfo_title/txt_catexp_tltle"));
        // A gem requirement shown as "-/-" means this level needs no gems.
        Assert.Equal(new[] { "60/100", "-/-" }, new[] { "gold", "gem" }.Select(p => Need(LevelUp + "/pnl_needcurrency/pnl_need" + p)));
        Assert.Equal(new[] { "10/10", "1/1", "1/1", "1/2" },
            new[] { "gainheart", "talkcount", "walkcount", "feedcount" }.Select(p => Need(Acts + "/pnl_" + p + "/txt_slash")));
        // One Golden Bell is required and held.
        Assert.Equal("1/1", Need(LevelUp + "/pnl_needitem/pnl_list/0/txt_slash"));
        Assert.Equal("Golden Bell", Text(LevelUp + "/pnl_needitem/pnl_list/0/txt_itemname"));
        Assert.False(Shown(LevelUp + "/pnl_needaction/pnl_title_finish"));
        // The finish title and level-up button stay hidden while feed count is 1 of 2.
        Assert.False(Shown(LvBtn));

        OpenInventory();
        // Gold is raised first, so after one tuna the feed count is the only need left.
        Global.account.money.gold = 2000;
        Use("food_tuna");
        Assert.Equal("2/2", Need(Acts + "/pnl_feedcount/txt_slash"));
        Assert.True(Shown(LevelUp + "/pnl_needaction/pnl_title_finish"));
        Assert.True(Shown(LvBtn));

        // The popup shows the new level 2. Afterwards 100 gold (2000 to 1900) and the bell are
        // spent, every exp counter resets to 0, and the next level needs 5 feeds.
        Click(LvBtn);
        Assert.Equal("2", Text(Popups + "/popup_levelup/pnl_levelup/Text"));
        Click(Popups + "/popup_levelup");
        Assert.False(Shown(Popups + "/popup_levelup"));
        Assert.Equal(new[] { "2", "1,900" }, Texts(Lv, Gold));
        Assert.Equal("0/5", Need(Acts + "/pnl_feedcount/txt_slash"));
        Assert.False(Shown(LvBtn));
        var saved = Saved();
        Assert.Equal(2, saved.house.braralio[0].level);
        Assert.Equal(0, saved.inven.itemz.First(p => p.id == "misc_bell").amount);
        var e = saved.house.braralio[0].exp;
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { e.gainHeart, e.talkCount, e.walkCount, e.feedCount });
    }

    [Theory]
    [InlineData("")]
    [InlineData("gold")]
    [InlineData("heart")]
    [InlineData("talk")]
    [InlineData("walk")]
    [InlineData("feed")]
    [InlineData("item")]
    [InlineData("max")]
    public void ALevelUpNeedsEveryRequirementAndStopsAtTheLastLevel(string missing)
    {
        Start();
        var cat = Cat();
        cat.exp = new CatExpInfo { gainHeart = 10, talkCount = 1, walkCount = 1, feedCount = 2 };
        var money = Global.account.money;
        switch (missing)
        {
            case "gold": money.gold = 99; break;
            case "heart": cat.exp.gainHeart = 9; break;
            case "talk": cat.exp.talkCount = 0; break;
            case "walk": cat.exp.walkCount = 0; break;
            case "feed": cat.exp.feedCount = 1; break;
            case "item": Item("misc_bell").amount = 0; break;
            case "max": cat.level = 3; break;
        }
        // These are captured after the switch, so the assertions compare against the prepared
        // values.
        var level = cat.level;
        var gold = money.gold;

        Assert.Equal(missing == "", Global.account.IsEnableLevelUp("cat01"));
        Global.model.LevelUp("cat01");
        Assert.Equal(missing == "" ? level + 1 : level, cat.level);
        Assert.Equal(missing == "" ? gold - 100 : gold, money.gold);
        // At the top level the panel shows maxLevelObj instead of the level-up button.
        if (missing == "max")
        {
            OpenRoom(0);
            game.SetShown(LevelUp, true);
            Assert.True(Shown(LevelUp + "/maxLevelObj"));
            Assert.False(Shown(LvBtn));
        }
    }

    [Fact]
    public void AReadyMemoShowsItsShortcutAndReadingItOpensTheLetterAndFilesIt()
    {
        Start();
        UnlockMocha();
        OpenRoom(0);
        // No memo is ready right after opening; it becomes ready after the first refresh.
        Assert.False(Shown(Shortcut + "/tbtn_memo"));

        Elapse(6);
        Assert.True(Shown(Shortcut + "/tbtn_memo"));
        Assert.False(Shown(Shortcut + "/tbtn_memory"));

        // Reading opens the letter with the plain background and hides the shortcut; clicking the
        // letter closes it.
        Click(Shortcut + "/tbtn_memo");
        Assert.True(Shown(Letter));
        var letter = Text(Letter + "/pnl_letter/Text");
        Assert.StartsWith("Hey, the sun was so warm today.", letter);
        Assert.Equal("letter_bg_plain", game.Get<Image>(Letter + "/img_slot/img_letter").sprite.name);
        Assert.False(Shown(Shortcut + "/tbtn_memo"));
        Click(Letter);

        var saved = Saved().house.braralio[0];
        // Memo 101 is recorded as read.
        Assert.Equal(new[] { 101 }, saved.memory.readMemoz);
        // The only other live cat is the best or the worst friend, and the other is nobody.
        Assert.Equal(new[] { "", "cat02" }, new[] { saved.favorite.bestFriendId, saved.favorite.worstFriendId }.OrderBy(p => p));
        Assert.Equal(new[] { "-", "Mocha" }, new[] { Detail(8), Detail(9) }.OrderBy(p => p));
        // The activity shown is one of three possible values, so the test only checks membership.
        Assert.Contains(Detail(4), new[] { "Napping", "Watching out the window", "Hiding in boxes" });

        // Read memos are filed in Scroll View_1, and Scroll View_2 stays empty because no memory
        // has been read yet.
        Assert.Equal(letter, Text(Letters + "/Scroll View_1/Viewport/Content/0/txt_letter"));
        Assert.False(Shown(Letters + "/Scroll View_2/Viewport/Content/0"));
        // Clicking a filed letter reopens it.
        Click(Letters + "/Scroll View_1/Viewport/Content/0");
        Assert.True(Shown(Letter));
        Click(Letter);

        OpenInventory();
        Use("food_tuna");
        Click(Popups + "/popup_food");
        // The profile food list records the food's name, times eaten and score, and replay reopens
        // the food popup with the same line.
        const string Food = Profile + "/pnl_foodlist/img_bg/Scroll View/Viewport/Content/0/img_border";
        Assert.Equal(new[] { "Tuna Can", "1 times", "4.5" }, Texts(Food + "/txt_foodname", Food + "/txt_count", Food + "/Fill Area/txt_score"));
        Click(Food + "/btn_replay");
        Assert.True(Shown(Popups + "/popup_food"));
        Assert.Equal("Tuna! My favorite!", Text(FoodLine));
    }

    [Fact]
    public void MemosComeInPriorityOrderOnlyUnreadAndAtTheirLevelAndMemoriesAreFiledApart()
    {
        Start();
        OpenRoom(0);
        var memory = Cat().memory;
        Elapse(6);
        // The first memo to become ready is 101.
        Assert.Equal((CatMemoryState.Ready, 101), (memory.state, memory.memoId));
        Global.model.ReadMemo("cat01");
        // With no other live cat, both friend ids stay empty.
        Assert.Equal(new[] { "", "" }, new[] { Cat().favorite.bestFriendId, Cat().favorite.worstFriendId });
        // After reading, the next memo is scheduled 60 to 120 seconds later.
        Assert.InRange(memory.memoNextSec - Global.model.GetCurSec(), 60, 120);
        // Reading again while nothing is ready adds no duplicate entry.
        Global.model.ReadMemo("cat01");
        Assert.Equal(new[] { 101 }, memory.readMemoz);

        // Waiting 126 seconds passes even the longest delay, so memo 102 becomes ready.
        Elapse(126);
        Assert.Equal((CatMemoryState.Ready, 102), (memory.state, memory.memoId));
        Global.model.ReadMemo("cat01");

        // The memory memo needs level 2: at level 1 none is ready and the next try moves on.
        memory.memoNextSec = 0;
        Elapse(6);
        Assert.Equal(CatMemoryState.Wait, memory.state);
        Assert.True(memory.memoNextSec > Global.model.GetCurSec());

        // At level 2 the memory memo 103 becomes ready; it gets its own shortcut and the memory
        // letter background.
        Cat().level = 2;
        memory.memoNextSec = 0;
        Elapse(6);
        Assert.Equal((CatMemoryState.Ready, 103), (memory.state, memory.memoId));
        Assert.True(Shown(Shortcut + "/tbtn_memory"));
        Assert.False(Shown(Shortcut + "/tbtn_memo"));
        Click(Shortcut + "/tbtn_memory");
        Assert.Equal("letter_bg_memory", game.Get<Image>(Letter + "/img_slot/img_letter").sprite.name);

        // Memories are filed in Scroll View_2, while the memo list now has a second entry.
        Assert.True(Shown(Letters + "/Scroll View_1/Viewport/Content/#1"));
        Assert.True(Shown(Letters + "/Scroll View_2/Viewport/Content/0"));
        Assert.Equal(Text(Letter + "/pnl_letter/Text"), Text(Letters + "/Scroll View_2/Viewport/Content/0/txt_letter"));
    }
}
