/*
 * Drives the game through a test host session and checks the start-up path end to end. A first
 * launch creates and saves an account, and a second launch reloads it from disk. The tests also
 * check that the saved music setting is honoured, that the lobby doors lead to a room, the unlock
 * popup or a notice, and that a loading step that throws is reported in the debug overlay while
 * loading still reaches the lobby. The tests use the inherited helpers (Start, Shown, Text, Click,
 * Saved, OpenRoom) and the shared fields game, saveDir and log.
 */
using System.IO;
using System.Linq;
using Braralio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Braralio.Tests
{
    /// <summary>Job 1 (start), job 2 (lobby doors) and job 23 (errors during loading on screen).</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstStartCreatesTheAccountAndASecondStartRestoresIt()
        {
            Start();
            // A full gauge (fillAmount 1) together with a hidden loading canvas shows that loading
            // ran to the end.
            Assert.Equal(1f, game.Get<Image>("LoadingCanvas/LoadingBar/LoadingBar_Gauge").fillAmount);
            Assert.False(Shown("LoadingCanvas"));
            // Every step, the store version check included (offline here), ended without an error on screen.
            Assert.False(Shown("DebugOverlay/Log"));
            Assert.True(Shown("LobbyOverlay"));
            Assert.True(game.Get<AudioSource>("App").isPlaying);
            // A new account's purse is 2,000 gold, 500 gems and 50 hearts, and the gold is shown
            // with a thousands separator.
            Assert.Equal("2,000", Text("LobbyOverlay/Root/pnl_currency/pnl_gold/Text"));
            Assert.Equal("500", Text("LobbyOverlay/Root/pnl_currency/pnl_gem/Text"));
            Assert.Equal("50", Text("LobbyOverlay/Root/pnl_currency/pnl_heart/Text"));

            var saved = Saved();
            Assert.True(saved.inCreated);
            Assert.Equal(new[] { 1, 0 }, saved.house.braralio.Select(p => p.level));
            Assert.Equal(3, saved.office.jobz.Length);
            Assert.Equal(6, saved.shop.productz.Length);
            Assert.Equal(ConstValue.PEDDLER_SLOTZ.Length, saved.lobby.peddlerProductz.Length);
            Assert.Equal(5, saved.inven.itemz.First(p => p.id == "food_tuna").amount);

            // Spending 1,000 gold and saving before the second start proves that the second start
            // reads the saved file instead of creating a fresh account: gold then reads 1,000 and
            // the creation tick is the same.
            Global.account.money.gold -= 1000;
            Global.account.Save();
            var createTick = saved.createTick;

            Start();
            Assert.Equal("1,000", Text("LobbyOverlay/Root/pnl_currency/pnl_gold/Text"));
            Assert.Equal(createTick, Global.account.createTick);
        }

        [Fact]
        public void MusicFollowsTheSavedSetting()
        {
            Start();
            var config = Global.config;
            config.useBgm = false;
            config.Save();

            // The second start reads the config saved with useBgm false, so the App audio source
            // does not play.
            Start();
            Assert.False(game.Get<AudioSource>("App").isPlaying);
        }

        [Fact]
        public void DoorsOpenTheRoomTheUnlockPopupOrTheNotice()
        {
            Start();
            Assert.False(Shown("LobbyOverlay/Root/pnl_close_err"));

            // Door 2 shows the closed notice, while door 1 opens the unlock popup priced at 50
            // gems and 500 gold.
            Click(Doors + "/2/btn_catslot");
            Assert.True(Shown("LobbyOverlay/Root/pnl_close_err"));

            Click(Doors + "/1/btn_catslot");
            Assert.True(Shown("LobbyOverlay/Root/pnl_cat_unlock"));
            Assert.Equal("50", Text("LobbyOverlay/Root/pnl_cat_unlock/Popup_Bg/pnl_currency/pnl_gem/Text"));
            Assert.Equal("500", Text("LobbyOverlay/Root/pnl_cat_unlock/Popup_Bg/pnl_currency/pnl_gold/Text"));

            OpenRoom(0);
            Assert.False(Shown("LobbyOverlay"));
            Assert.True(Shown(Room));
            Assert.Equal("Room 101", Text(Room + "/TopPnl/tpnl_roominfo/pnl_room_number/txt_roomnumber"));
        }

        [Fact]
        public void AnExceptionInALoadingStepShowsInTheDebugOverlayAndLoadingGoesOn()
        {
            // Copies the built Resources into the save directory, so that the extra font file
            // lands in this copy and not in the shared one.
            var resources = Path.Combine(saveDir, "Resources");
            CopyFolder(Path.Combine(System.AppContext.BaseDirectory, "Resources"), resources);
            // A second font of the same name makes the font step throw.
            Directory.CreateDirectory(Path.Combine(resources, "Locale", "Font", "extra"));
            File.WriteAllText(Path.Combine(resources, "Locale", "Font", "extra", "Korean.ttf"), "");
            // Replaces game with a session that loads from the copied folder; the log field is
            // passed in as well.
            game = new Host.Session(saveDir, log, resources);
            game.Start();

            Assert.True(Shown("DebugOverlay/Log"));
            // The overlay text contains "same key", which is what the duplicate font name
            // produces.
            Assert.Contains("same key", Text("DebugOverlay/Log/Text"));
            Assert.True(Shown("LobbyOverlay"));
        }

        /// <summary>
        /// Copies every file under from into to, keeping relative paths and creating folders as
        /// needed; File.Copy without overwrite throws if a target file already exists.
        /// </summary>
        static void CopyFolder(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
