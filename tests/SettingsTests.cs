/*
 * Exercises the settings features through the game's UI. Each test starts the game, clicks scene
 * paths built from the constants below, and then checks what the scene shows and what was written
 * to disk. Persistence is proved by reading the save directory's JSON files directly or by calling
 * Start again to reload from them. Tests that change Global.config call Save before Start so the
 * restart reads the change. The back-key tests expect popups to close newest first, with the quit
 * prompt offered only when none is waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Braralio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Braralio.Tests
{
    /// <summary>Job 19 (settings: language, sound, tutorial reset), job 20 (back key) and job 22 (cloud save).</summary>
    public class SettingsTests : GameTest
    {
        /// <summary>
        /// Paths are built by concatenation, so renaming any object in the chain breaks every
        /// constant that extends it; Languages and Sound both hang off Manage.
        /// </summary>
        const string Manage = Room + "/BotPnl/tbtn_managing/pnl_managing/pnl_manage_btns";
        const string Languages = Manage + "/btn_language/pnl_naming_popout/pnl_language";
        const string Sound = Manage + "/btn_sound/pnl_sound_popout/pnl_soundsetting";
        const string Jobs = Room + "/BotPnl/tbtn_job/pnl_job";
        const string Label = Room + "/txt_tutorial_label";
        const string Logo = Room + "/img_logo";
        const string Tutorial = "LobbyOverlay/Root/btn_tutorial_lobby";
        const string Cloud = Room + "/pnl_cloud";
        const string Unlock = "LobbyOverlay/Root/pnl_cat_unlock";
        const string Notice = "LobbyOverlay/Root/pnl_close_err";
        const string Quit = "LobbyOverlay/Root/pnl_quit_popout";

        /// <summary>
        /// Reads the config as stored on disk rather than Global.config, so assertions prove the
        /// setting was saved. The prefs file is a JSON string map whose Config entry is itself JSON
        /// for a ConfigInfo, hence the two-stage decode with two serializers.
        /// </summary>
        ConfigInfo SavedConfig()
        {
            var prefs = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(
                File.ReadAllText(Path.Combine(saveDir, "PlayerPrefs.json")));
            return JsonUtility.FromJson<ConfigInfo>(prefs["Config"]);
        }

        [Fact]
        public void LanguageButtonsSwitchTextsAtTheNextRefreshAndTheTitleAtTheNextStart()
        {
            // Each tuple holds the button name, the expected font name (also the saved
            // localeType's enum name), tutorial label, room number text, logo sprite and
            // loading-title sprite; button names do not follow language order.
            var languages = new[]
            {
                ("Button", "Korean", "튜토리얼", "101호", "logo_ko", "title_ko"),
                ("Button (2)", "Japanese", "チュートリアル", "101号室", "logo_ja", "title_ja"),
                ("Button (1)", "English", "Tutorial", "Room 101", "logo_en", "title_en"),
            };
            Start();
            foreach (var (button, font, label, roomNumber, logo, title) in languages)
            {
                // Reopened on each pass because the previous pass ends back in the lobby through
                // tbtn_toLobby.
                OpenRoom();
                Click(Languages + "/" + button);
                Assert.Equal(label, Text(Label));
                // The font is checked on the same Text as the label, so a switch must change both
                // the text and its font.
                Assert.Equal(font, game.Get<Text>(Label).font.name);
                Assert.Equal(logo, game.Get<Image>(Logo).sprite.name);
                Assert.Equal(roomNumber, Text(Room + "/TopPnl/tpnl_roominfo/pnl_room_number/txt_roomnumber"));
                Assert.Equal(font, game.Get<Text>(Room + "/TopPnl/tpnl_roominfo/pnl_room_number/txt_roomnumber").font.name);

                // The choice survives a restart, whose loading title follows it.
                Start();
                Assert.Equal(title, game.Get<Image>("LoadingCanvas/Title").sprite.name);
                // The expected font name doubles as the enum name of the stored localeType.
                Assert.Equal(font, SavedConfig().localeType.ToString());
                OpenRoom();
                Assert.Equal(label, Text(Label));
                Click(Room + "/SubBotPnl/tbtn_toLobby");
            }
        }

        [Fact]
        public void SoundTogglesStoreTheSettingsStopAndStartMusicAndSilenceEffects()
        {
            Start();
            OpenRoom();
            // Music plays on the App object's AudioSource and job effects on the job panel's own
            // source, so the two toggles are checked against separate sources.
            var music = game.Get<AudioSource>("App");
            var effects = game.Get<AudioSource>(Jobs);
            Assert.True(music.isPlaying);

            Click(Sound + "/BGM_Toggle");
            Assert.False(music.isPlaying);
            // Each toggle click is expected to persist at once, read back through SavedConfig.
            Assert.False(SavedConfig().useBgm);
            Click(Sound + "/SFX_Toggle");
            Assert.False(SavedConfig().useSfx);

            // (A job started in the account's first second would count as not started.)
            Elapse(1);
            // Effects off: neither showing the job page nor starting a job plays its sound.
            game.SetShown(Jobs, true);
            Click(Jobs + "/pnl_jobs/0/pnl_right/pnl_normal");
            // A nonzero startSec proves the job did start, so the silent source is down to the
            // setting and not to a failed start.
            Assert.True(Saved().office.jobz[0].startSec > 0);
            Assert.False(effects.isPlaying);

            Click(Sound + "/SFX_Toggle");
            // Turning effects back on must let the next job start play its sound.
            Assert.True(SavedConfig().useSfx);
            Click(Jobs + "/pnl_jobs/1/pnl_right/pnl_normal");
            Assert.True(Saved().office.jobz[1].startSec > 0);
            Assert.True(effects.isPlaying);

            Click(Sound + "/BGM_Toggle");
            Assert.True(music.isPlaying);
            Assert.True(SavedConfig().useBgm);

            // The room shows the stored settings on its toggles.
            Global.config.useSfx = false;
            Global.config.Save();
            Start();
            OpenRoom();
            Assert.False(game.Get<Toggle>(Sound + "/SFX_Toggle").isOn);
            Assert.True(game.Get<Toggle>(Sound + "/BGM_Toggle").isOn);
        }

        [Fact]
        public void TutorialResetClearsFinishedTutorialsAndRestartsFromTheStartScene()
        {
            Start();
            Assert.True(Shown(Tutorial));
            // Finishing the lobby tutorial records "lobby" in hall.tutorialClearz and hides the
            // button.
            Click(Tutorial);
            Assert.False(Shown(Tutorial));
            Assert.Contains("lobby", Saved().hall.tutorialClearz);

            // Still finished after the lobby refreshes.
            OpenRoom();
            Click(Room + "/SubBotPnl/tbtn_toLobby");
            Assert.False(Shown(Tutorial));

            OpenRoom();
            // The LoadingCanvas object is captured so NotSame can prove the reset reloaded the
            // scene from scratch instead of refreshing the room.
            var loading = game.Find("LoadingCanvas");
            Click(Manage + "/btn_tutorial_clear");
            Assert.NotSame(loading, game.Find("LoadingCanvas"));
            Assert.True(Shown("LobbyOverlay"));
            // With no cleared tutorials left in the save, the lobby tutorial button must show
            // again.
            Assert.Empty(Saved().hall.tutorialClearz);
            Assert.True(Shown(Tutorial));

            // Skipped tutorials hide every tutorial button.
            Global.config.skipTutorial = true;
            // skipTutorial hides the button even though tutorialClearz was just emptied.
            Global.config.Save();
            Start();
            Assert.False(Shown(Tutorial));
        }

        [Fact]
        public void BackKeyClosesTheNewestWaitingPopupThenAsksToQuit()
        {
            Start();
            // Clicking door slots 1 and 2 opens the unlock panel and then the notice, so Notice is
            // the newest popup.
            Click(Doors + "/1/btn_catslot");
            Click(Doors + "/2/btn_catslot");
            Assert.True(Shown(Unlock));
            Assert.True(Shown(Notice));

            // Escape closes only the newest popup, leaving Unlock open and no quit prompt.
            game.Key("escape");
            Assert.False(Shown(Notice));
            Assert.True(Shown(Unlock));
            Assert.False(Shown(Quit));

            game.Key("escape");
            Assert.False(Shown(Unlock));
            Assert.False(Shown(Quit));

            // With no popup waiting, escape opens the quit prompt instead of quitting.
            game.Key("escape");
            Assert.True(Shown(Quit));
            // The quit prompt is a popup too.
            game.Key("escape");
            Assert.False(Shown(Quit));
            game.Key("escape");
            // Escape does not quit by itself; hasQuit turns true only through the prompt's confirm
            // button.
            Assert.False(game.hasQuit);
            Click(Quit + "/confirm_quit");
            Assert.True(game.hasQuit);
        }

        [Fact]
        public void APopupClosedOtherwiseLeavesTheBackKeyToTheOneBelow()
        {
            Start();
            Click(Doors + "/1/btn_catslot");
            Click(Doors + "/2/btn_catslot");
            // Hidden in the frame of the back key.
            game.Find(Notice).SetActive(false);
            game.Key("escape");
            Assert.False(Shown(Unlock));
            Assert.False(Shown(Quit));

            // Shown again, it waits again.
            Click(Doors + "/2/btn_catslot");
            game.Key("escape");
            Assert.False(Shown(Notice));
            Assert.False(Shown(Quit));
        }

        [Fact]
        public void CloudPanelShowsLocalAndCloudDataSavesAndLoadsWithARestart()
        {
            Start();
            OpenRoom();
            // Showing the panel fills the cur fields from the local account and the cloud fields
            // from the stored copy, empty before any save.
            game.SetShown(Cloud, true);
            // Starting account: 2000 gold, 500 gems, first cat Cheese at level 1, no player name.
            AssertSide("cur", "2000", "500", "Cheese", "1", "");
            AssertSide("cloud", "", "", "", "", "");
            // With no cloud copy yet the load button stays hidden.
            Assert.False(Shown(Cloud + "/loadRunBtn"));

            Assert.False(Shown(Cloud + "/saveCompletePnl"));
            game.Send(Cloud, "SaveToCloud");
            Assert.True(Shown(Cloud + "/saveCompletePnl"));
            // The login shown is expected to equal the operating system's user name.
            Assert.Equal(Environment.UserName, Text(Cloud + "/loginID"));
            AssertSide("cloud", "2000", "500", "Cheese", "1", "");
            // The cloud store file is a JSON map that must hold exactly one entry (Single throws
            // otherwise); its value is JSON for an AccountInfo.
            var store = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(
                File.ReadAllText(Path.Combine(saveDir, "CloudServices.json")));
            Assert.Equal(2000, JsonUtility.FromJson<AccountInfo>(store.Values.Single()).money.gold);
            game.SetShown(Cloud, false);

            // The local account moves on: a second cat unlocked and a player name given.
            Click(Room + "/SubBotPnl/tbtn_toLobby");
            // Unlocking cat slot 1 costs 500 gold and 50 gems, going by the change from 2000/500
            // to 1500/450 below.
            Click(Doors + "/1/btn_catslot");
            Click(Unlock + "/Popup_Bg/Button_Unlock");
            OpenRoom();
            game.Type(Manage + "/btn_naming/pnl_naming_popout/pnl_naming/InputField", "Momo");
            Click(Manage + "/btn_naming/pnl_naming_popout/pnl_naming/InputField/btn_enter");

            game.SetShown(Cloud, true);
            AssertSide("cur", "1500", "450", "Cheese", "1", "Momo");
            AssertSide("cloud", "2000", "500", "Cheese", "1", "");

            // Captured so NotSame can show that loading rebuilt the scene.
            var loading = game.Find("LoadingCanvas");
            game.Send(Cloud, "LoadFromCloud");
            Assert.NotSame(loading, game.Find("LoadingCanvas"));
            Assert.True(Shown("LobbyOverlay"));
            // Gold is displayed with a thousands separator.
            Assert.Equal("2,000", Text("LobbyOverlay/Root/pnl_currency/pnl_gold/Text"));
            // The loaded copy undoes the later changes: slot 1 shows its hidden cat again, the
            // name is empty and that cat is back at level 0.
            Assert.True(Shown(Doors + "/1/btn_catslot/slot_cathide"));
            var saved = Saved();
            Assert.Equal("", saved.hall.playerName);
            Assert.Equal(0, saved.house.braralio[1].level);
        }

        [Fact]
        public void CloudCopyShowsItsOwnCatNameWhenItHasOne()
        {
            Start();
            OpenRoom();
            // The copy is saved while cat 0 is named Tom and the local name is then cleared;
            // hiding and reshowing the panel refreshes both sides, so cur shows the default Cheese
            // while cloud keeps Tom.
            Global.account.house.braralio[0].SetCatName("Tom");
            game.SetShown(Cloud, true);
            game.Send(Cloud, "SaveToCloud");
            Global.account.house.braralio[0].SetCatName("");
            game.SetShown(Cloud, false);
            game.SetShown(Cloud, true);
            Assert.Equal("Cheese", Text(Cloud + "/curCat1Name"));
            Assert.Equal("Tom", Text(Cloud + "/cloudCat1Name"));
        }

        /// <summary>
        /// Field names are the side prefix plus a suffix, so side must be "cur" or "cloud"; all
        /// five values are compared as display text, with an empty string for missing data.
        /// </summary>
        void AssertSide(string side, string gold, string gem, string catName, string catLevel, string userName)
        {
            Assert.Equal(gold, Text(Cloud + "/" + side + "Gold"));
            Assert.Equal(gem, Text(Cloud + "/" + side + "Gem"));
            Assert.Equal(catName, Text(Cloud + "/" + side + "Cat1Name"));
            Assert.Equal(catLevel, Text(Cloud + "/" + side + "Cat1LV"));
            Assert.Equal(userName, Text(Cloud + "/" + side + "UserName"));
        }
    }
}
