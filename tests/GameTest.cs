using System;
using System.IO;
using System.Linq;
using Braralio;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine and the game keep static state, as Unity does: one game runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Braralio.Tests
{
    /// <summary>
    /// Starts the game through the same Session the start command uses, with a save folder of its own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected const string Doors = "LobbyOverlay/Root/pnl_rooms/Scroll View/Viewport/Content/0";
        protected const string Npc = "LobbyOverlay/Root/pnl_npczone";
        protected const string Room = "RoomOverlay/Root";
        protected const string Inven = Room + "/BotPnl/tbtn_inventory/pnl_inventory";
        protected const string InvenSlots = Inven + "/pnl_main_inven/Scroll View/Viewport/menu_inventory";
        protected const string InvenInfo = Inven + "/pnl_ItemInfo_forBag";
        protected const string Popups = Room + "/CenPnl";

        protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter log = new StringWriter();
        protected Session game;

        protected GameTest()
        {
            // The first start takes its language from the system's; the tests read English texts.
            System.Globalization.CultureInfo.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-US");
        }

        /// <summary>A new process on the save folder: the start scene, loading, then the lobby.</summary>
        protected Session Start()
        {
            game = new Session(saveDir, log);
            game.Start();
            return game;
        }

        protected string Text(string path)
        {
            return game.Get<Text>(path).text;
        }

        protected bool Shown(string path)
        {
            return game.Find(path).activeInHierarchy;
        }

        /// <summary>A time text ("02:30" or "00:02:30") in seconds.</summary>
        protected static int Seconds(string time)
        {
            return time.Split(':').Select(int.Parse).Aggregate(0, (sum, part) => sum * 60 + part);
        }

        protected void Click(string path)
        {
            game.Click(path);
        }

        protected void OpenRoom(int door = 0)
        {
            Click(Doors + "/" + door + "/btn_catslot");
        }

        /// <summary>Lets seconds pass on the game's clock, which counts from the account's creation.</summary>
        protected void Elapse(int seconds)
        {
            Global.account.createTick -= seconds * TimeSpan.TicksPerSecond;
            game.Settle();
        }

        /// <summary>The account as the game last saved it to disk.</summary>
        protected AccountInfo Saved()
        {
            var prefs = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, string>>(
                File.ReadAllText(Path.Combine(saveDir, "PlayerPrefs.json")));
            return JsonUtility.FromJson<AccountInfo>(prefs["Account"]);
        }

        public void Dispose()
        {
            if (Directory.Exists(saveDir))
                Directory.Delete(saveDir, true);
        }
    }
}
