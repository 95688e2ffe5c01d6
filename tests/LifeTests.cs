using System;
using System.Collections.Generic;
using System.Linq;
using Braralio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Braralio.Tests
{
    /// <summary>Job 16: cat life over time (hunger, sickness, poses, talk and walk events).</summary>
    public class LifeTests : GameTest
    {
        // The bubble starts at RoomField/Root/EventBubble; each room refresh moves it under the Event anchor.
        const string Bubble = "RoomField/Root/Event/EventBubble";
        const string Poses = "RoomField/Root/Cat/cheese";
        const string Talk = Popups + "/popup_talk";
        const string Walk = Popups + "/popup_walk";
        const string Reward = Popups + "/popup_reward";
        const string SystemMsg = Popups + "/popup_system_msg";

        static CatInfo Cheese { get { return Global.account.house.braralio.First("cat01"); } }

        [Fact]
        public void HungerSicknessPosesAndTalkAndWalkEventsPlayThroughTheBubble()
        {
            Start();
            OpenRoom();
            Assert.Null(BubbleSprite());

            // The new cat's hunger starts at zero: at the first house refresh it turns hungry.
            Elapse(5);
            Assert.Equal("hungry", Pose());
            Assert.Equal("bubble_hungry", BubbleSprite());
            Click(Bubble);
            Assert.True(Shown(SystemMsg));
            Assert.Equal("Your cat is hungry. Give it some food.", Text(SystemMsg + "/Panel/Text"));
            Click(SystemMsg);
            Assert.False(Shown(SystemMsg));

            // Fed, it is no longer hungry, and its first event time has already come.
            Use("food_tuna");
            Assert.Equal("40%", Text(Room + "/TopPnl/tpnl_progress/pnl_hunger/gage_hunger/pnl_ratio/txt_ratio"));
            Assert.True(Cheese.state.isEvent);
            Assert.Contains(Pose(), new[] { "talk", "walk" });
            Assert.Equal("bubble_" + Pose(), BubbleSprite());

            // The lobby door shows the event mark in place of the name.
            Click(Room + "/SubBotPnl/tbtn_toLobby");
            Assert.True(Shown(Doors + "/0/pnl_nametag/img_event"));
            Assert.False(Shown(Doors + "/0/pnl_nametag/Text"));
            OpenRoom();

            // Hunger falls by the cat's digestion per house refresh period.
            var lastSec = Global.account.house.lastRefreshSec;
            Elapse(5);
            var periods = (Global.account.house.lastRefreshSec - lastSec) / 5f;
            Assert.Equal(40f - periods * Cheese.data.digestive / 6000f, Cheese.hunger, 3);
            Assert.Equal(Global.ViewUtil.GetPercentText(Cheese.hunger), Text(Room + "/TopPnl/tpnl_progress/pnl_hunger/gage_hunger/pnl_ratio/txt_ratio"));

            // Events come at random as talk or walk: play them as they come until both were played, tending the
            // cat when it is hungry or sick at its next event time.
            var played = new HashSet<EventType>();
            var sawSick = false;
            for (var i = 0; i < 100 && (played.Count < 2 || !sawSick); i++)
            {
                var state = Cheese.state;
                if (state.type == CatStateType.Sick)
                {
                    Assert.Equal("bubble_sick", BubbleSprite());
                    Assert.Equal("sick", Pose());
                    Click(Bubble);
                    Assert.Equal("Your cat is sick. Give it some medicine.", Text(SystemMsg + "/Panel/Text"));
                    Click(SystemMsg);
                    Use("med_pill");
                    Assert.NotEqual(CatStateType.Sick, Cheese.state.type);
                    sawSick = true;
                }
                else if (state.type == CatStateType.Hungry)
                {
                    Use("food_tuna");
                    Assert.NotEqual(CatStateType.Hungry, Cheese.state.type);
                }
                else if (state.isEvent)
                {
                    played.Add(PlayPendingEvent());
                }
                else
                {
                    // A normal pose, by its state's sprite, with no bubble.
                    Assert.True(Global.data.catState.First(state.type).isNormalState);
                    Assert.Equal(Global.data.catState.First(state.type).sprite, Pose());
                    Assert.Null(BubbleSprite());
                    // Sickness comes at its own time, which the loop waits for once both events were played.
                    var next = played.Count < 2 ? state.eventStateNextSec : state.sickStateNextSec;
                    Elapse(Math.Max(5, next - Global.model.GetCurSec()));
                }
            }
            Assert.Equal(2, played.Count);
            Assert.True(sawSick);
        }

        /// <summary>Plays the event the bubble shows through its popup; returns its type.</summary>
        EventType PlayPendingEvent()
        {
            var cat = Cheese;
            var talks = cat.exp.talkCount;
            var walks = cat.exp.walkCount;
            var hearts = Global.account.money.heart;
            var type = Global.data.eventz.First(cat.state.eventId).type;
            int reward;
            Click(Bubble);
            if (type == EventType.Talk)
            {
                Assert.True(Shown(Talk));
                Assert.Equal("Hey, come over here for a second.", Text(Talk + "/pnl_for_talk/txt_speak"));
                Assert.Equal("cheese_face", game.Get<Image>(Talk + "/pnl_for_talk/slot_potrait/img_face").sprite.name);
                Assert.False(Shown(Talk + "/pnl_for_talk/pnl_selection"));
                Click(Talk);
                Assert.Equal("Notice anything different about me today?", Text(Talk + "/pnl_for_talk/txt_speak"));
                Assert.True(Shown(Talk + "/pnl_for_talk/pnl_selection"));
                Assert.Equal("Did you get a little rounder?", Text(Talk + "/pnl_for_talk/pnl_selection/#1/txt_selection"));
                // On the last page a click on the popup waits for a choice.
                Click(Talk);
                Assert.True(Shown(Talk + "/pnl_for_talk/pnl_selection"));
                Click(Talk + "/pnl_for_talk/pnl_selection/#1");
                Assert.Equal("…That's just your imagination.", Text(Talk + "/pnl_for_talk/txt_speak"));
                Assert.False(Shown(Talk + "/pnl_for_talk/pnl_selection"));
                Assert.Equal(talks, Cheese.exp.talkCount);
                Click(Talk);
                Assert.False(Shown(Talk));
                reward = 3;
                Assert.Equal(talks + 1, Cheese.exp.talkCount);
                Assert.Equal(walks, Cheese.exp.walkCount);
            }
            else
            {
                Assert.True(Shown(Walk));
                Assert.Equal("Neighborhood Park", Text(Walk + "/pnl_for_walk/img_placename/txt_placename"));
                Assert.Equal("event_bg_park", game.Get<Image>(Walk + "/pnl_for_walk/slot_bg/img_walkbg").sprite.name);
                Assert.Equal("Cheese chased a butterfly across the grass.", Text(Walk + "/pnl_for_walk/pnl_forComment/Text"));
                Click(Walk);
                Assert.Equal("Worn out, Cheese rested under a bench.", Text(Walk + "/pnl_for_walk/pnl_forComment/Text"));
                Assert.Equal("walk_obj_bench", game.Get<Image>(Walk + "/pnl_for_walk/slot_bg/img_obj").sprite.name);
                Assert.Equal(walks, Cheese.exp.walkCount);
                Click(Walk);
                Assert.False(Shown(Walk));
                reward = 3;
                Assert.Equal(walks + 1, Cheese.exp.walkCount);
                Assert.Equal(talks, Cheese.exp.talkCount);
            }
            Assert.True(Shown(Reward));
            Assert.True(Shown(Reward + "/pnl_reward_heart"));
            Assert.Equal(reward.ToString(), Text(Reward + "/pnl_reward_heart/txt_heart"));
            Assert.Equal(hearts + reward, Global.account.money.heart);
            Assert.Equal((hearts + reward).ToString(), Text(Room + "/TopPnl/pnl_currency/pnl_heart/Text"));
            Click(Reward);

            var now = Global.model.GetCurSec();
            Assert.Equal(0, Cheese.state.eventId);
            Assert.InRange(Cheese.state.eventStateNextSec, now - 1 + 40, now + 80);
            Assert.Equal(Cheese.exp.talkCount, Saved().house.braralio[0].exp.talkCount);
            return type;
        }

        /// <summary>House refresh: what happens to each cat when the refresh period has passed.</summary>
        [Theory]
        [InlineData("a sick cat stays sick, however hungry", CatStateType.Sick, 0f, 1000, "Sick")]
        [InlineData("sickness comes at its time", CatStateType.Idle, 50f, -1, "Sick")]
        [InlineData("a hungry cat stays hungry although its event time has come", CatStateType.Hungry, 0f, 1000, "Hungry")]
        [InlineData("hunger that reaches zero makes the cat hungry", CatStateType.Talk, 1f, 1000, "Hungry")]
        [InlineData("otherwise its event comes when its time has come", CatStateType.Idle, 50f, 1000, "event")]
        public void HouseRefreshSetsEachLiveCatsState(string why, CatStateType before, float hunger, int sickInSec, string after)
        {
            Start();
            var mocha = Global.account.house.braralio.First("cat02");
            mocha.hunger = 50f;
            var cat = Cheese;
            cat.state.type = before;
            cat.state.eventId = before == CatStateType.Talk ? 1001 : 0;
            cat.state.eventStateNextSec = 0;
            cat.hunger = hunger;
            var lastSec = Global.model.GetCurSec() - 5;
            cat.state.sickStateNextSec = lastSec + 5 + sickInSec;

            var refreshedAt = RefreshHouse(lastSec);

            Assert.True(after == "event" ? cat.state.isEvent : cat.state.type.ToString() == after, why + ": " + cat.state.type);
            Assert.Equal(Math.Max(0f, hunger - (refreshedAt - lastSec) / 5f * cat.data.digestive / 6000f), cat.hunger, 3);
            if (after == "Sick" && before != CatStateType.Sick)
                Assert.InRange(cat.state.sickStateNextSec, refreshedAt + 240, refreshedAt + 359);
            if (before == CatStateType.Hungry || before == CatStateType.Sick)
                Assert.Equal(0, cat.state.eventId);
            // A locked cat is left as it is, though its sickness time (0) has passed.
            Assert.Equal(50f, mocha.hunger);
            Assert.Equal(CatStateType.Idle, mocha.state.type);
            Assert.Equal(0, mocha.state.eventId);
        }

        /// <summary>The free state: a pending event, a new event, a normal pose by the states' chances, or no change.</summary>
        [Fact]
        public void FreeStateFollowsThePendingEventTheEventTimeAndTheStatesChances()
        {
            Start();
            var cat = Cheese;
            cat.hunger = 100f;
            cat.state.sickStateNextSec = int.MaxValue;

            // A pending event that is not shown (the cat was hungry or sick meanwhile) comes back as its type.
            foreach (var (eventId, type) in new[] { (1002, CatStateType.Walk), (1001, CatStateType.Talk) })
            {
                cat.state.eventId = eventId;
                cat.state.type = CatStateType.Sleep;
                RefreshHouse();
                Assert.Equal(type, cat.state.type);
                Assert.Equal(eventId, cat.state.eventId);
            }

            // A shown event stays while it waits, whatever the other times say.
            cat.state.normalStateNextSec = 0;
            RefreshHouse();
            Assert.Equal(CatStateType.Talk, cat.state.type);

            // When the event time comes, one of the cat's own events is picked, with its type.
            var picked = new HashSet<int>();
            for (var i = 0; i < 60; i++)
            {
                cat.hunger = 100f;
                cat.state.eventId = 0;
                cat.state.eventStateNextSec = 0;
                RefreshHouse();
                var data = Global.data.eventz.First(cat.state.eventId);
                Assert.Equal("cat01", data.catId);
                Assert.Equal(data.type == EventType.Talk ? CatStateType.Talk : CatStateType.Walk, cat.state.type);
                picked.Add(data.id);
            }
            Assert.Equal(new[] { 1001, 1002 }, picked.OrderBy(p => p));

            // Before the event time, a due normal pose is drawn by the states' chances, for its duration.
            cat.state.eventId = 0;
            cat.state.eventStateNextSec = int.MaxValue;
            var counts = new Dictionary<CatStateType, int>();
            for (var i = 0; i < 600; i++)
            {
                cat.hunger = 100f;
                cat.state.normalStateNextSec = 0;
                var at = RefreshHouse();
                var data = Global.data.catState.First(cat.state.type);
                Assert.True(data.prob > 0, data.id + " has no chance");
                Assert.InRange(cat.state.normalStateNextSec, at + data.durationMin, at + data.durationMax - 1);
                counts[data.id] = counts.TryGetValue(data.id, out var n) ? n + 1 : 1;
            }
            Assert.Equal(Global.data.catState.Count(p => p.prob > 0), counts.Count);
            Assert.True(counts[CatStateType.Idle] > counts[CatStateType.Special1] * 2);

            // A pose that is not yet due is kept.
            cat.state.type = CatStateType.Sleep;
            cat.state.normalStateNextSec = Global.model.GetCurSec() + 1000;
            var until = cat.state.normalStateNextSec;
            RefreshHouse();
            Assert.Equal(CatStateType.Sleep, cat.state.type);
            Assert.Equal(until, cat.state.normalStateNextSec);
        }

        [Fact]
        public void PlayEventNeedsAShownEventAndAChoiceWithinTheEventForHearts()
        {
            Start();
            var cat = Cheese;
            var hearts = Global.account.money.heart;

            // A pending event hidden behind sickness cannot be played.
            cat.state.eventId = 1001;
            cat.state.type = CatStateType.Sick;
            Global.model.PlayEvent("cat01", 0);
            Assert.Equal(0, cat.exp.talkCount);
            Assert.Equal(1001, cat.state.eventId);
            Assert.Equal(hearts, Global.account.money.heart);

            // A choice past the event's choices still plays the event but gives no hearts.
            cat.state.type = CatStateType.Talk;
            Global.model.PlayEvent("cat01", 3);
            Assert.Equal(1, cat.exp.talkCount);
            Assert.Equal(0, cat.exp.gainHeart);
            Assert.Equal(hearts, Global.account.money.heart);
            Assert.Equal(0, cat.state.eventId);
            Assert.True(Global.data.catState.First(cat.state.type).isNormalState);
        }

        /// <summary>Makes the house refresh due and runs the model's update; returns the second it refreshed at.</summary>
        static int RefreshHouse(int? lastSec = null)
        {
            Global.account.house.lastRefreshSec = lastSec ?? Global.model.GetCurSec() - 5;
            Global.model.Update();
            return Global.account.house.lastRefreshSec;
        }

        string Pose()
        {
            return game.Find(Poses).transform.GetChildAll().Single(t => t.gameObject.activeSelf).name;
        }

        string BubbleSprite()
        {
            return Shown(Bubble) ? game.Get<Image>(Bubble).sprite.name : null;
        }

        /// <summary>Uses an item from the bag on the cat: open the bag, select the item, use, close the popup.</summary>
        void Use(string itemId)
        {
            var slot = Global.account.inven.itemz.First(itemId);
            // More food or medicine is only for sale among the shop's random goods: a long run gets one more here.
            if (slot.amount == 0)
                slot.amount = 1;
            var bag = Room + "/BotPnl/tbtn_inventory";
            if (game.Get<Toggle>(bag).isOn)
                Click(bag);
            Click(bag);
            var name = Global.ViewUtil.GetLocaleText(slot.data.itemName);
            var slots = game.Find(InvenSlots).transform;
            var index = Enumerable.Range(0, slots.childCount).First(i => slots.GetChild(i).gameObject.activeSelf
                && slots.GetChild(i).Find("ItemName").GetComponent<Text>().text == name);
            Click(InvenSlots + "/#" + index);
            game.SetShown(InvenInfo, true);
            Click(InvenInfo + "/btn_group/btn_use");
            foreach (var popup in new[] { "popup_food", "popup_drug" })
            {
                if (Shown(Popups + "/" + popup))
                    Click(Popups + "/" + popup);
            }
        }
    }
}
