using System.Collections;

namespace Braralio
{
    /// <summary>
    /// Static access to the game's modules. Config and account are read through their Util caches, so both work
    /// before loading (Loader.Awake, LoadingCanvas.Awake) and follow AccountInfo.Util.Clear and Save.
    /// </summary>
    public static class Global
    {
        public static ConfigInfo config { get { return ConfigInfo.Util.Load(); } }
        public static AccountInfo account { get { return AccountInfo.Util.Load(); } }
        public static ILoader data { get; private set; }
        public static MessageMgr message { get; private set; }
        public static ModelMgr model { get; private set; }
        public static ViewMgr view { get; private set; }
        public static PrefabMgr prefab { get; private set; }

        /// <summary>
        /// One loading step per module, each needing the ones before it: data, account, messages, model, view.
        /// Loader runs it as one of its steps and calls view.Start itself once loading ends.
        /// </summary>
        public static IEnumerator Init()
        {
            data = new DataLoader();
            yield return null;

            AccountInfo.Util.Load();
            yield return null;

            message = new MessageMgr();
            message.Init();
            yield return null;

            model = new ModelMgr();
            model.Init();
            yield return null;

            prefab = new PrefabMgr();
            view = new ViewMgr();
            view.Init();
        }

        public class ViewUtil : global::Global.ViewUtil
        {
        }
    }
}
