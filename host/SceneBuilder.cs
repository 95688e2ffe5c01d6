using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Braralio;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Stand-in for the game's scenes (the start scene, Lobby and Room), which are engine assets not in the source.
    /// It builds the least the code needs: for Lobby and Room, the objects that the panels' [Widget] paths name,
    /// found by reflection over the same attributes PanelBase.Util binds, each with its field's component type and
    /// the components a line of code gets from it, and the scene components no code names: a BackButton on each
    /// popup, the lobby's tutorial button, the room's locale label and logo; then each root's Reset(), the editor's
    /// binding step.
    /// </summary>
    public class SceneBuilder
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public void BuildStart()
        {
            new GameObject("Main Camera").AddComponent<Camera>();

            var app = new GameObject("App");
            app.AddComponent<AudioSource>();
            app.AddComponent<Loader>();
            app.AddComponent<App>();

            var loadingObj = Ui("LoadingCanvas", null);
            loadingObj.AddComponent<Canvas>();
            Ui("LoadingBar/LoadingBar_Gauge", loadingObj).AddComponent<Image>();
            var title = Ui("Title", loadingObj).AddComponent<Image>();
            var loading = loadingObj.AddComponent<LoadingCanvas>();
            loading.Reset();
            Assign(loading, "m_title", title);

            var overlayObj = Ui("DebugOverlay", null);
            overlayObj.AddComponent<Canvas>();
            var logObj = Ui("Log", overlayObj);
            logObj.SetActive(false);
            var logText = Ui("Text", logObj).AddComponent<Text>();
            var overlay = overlayObj.AddComponent<DebugOverlay>();
            Assign(overlay, "m_logObj", logObj);
            Assign(overlay, "m_logText", logText);
        }

        public void BuildLobby()
        {
            var root = Root<LobbyOverlay>("LobbyOverlay");
            BuildPanel(root.gameObject, typeof(LobbyOverlayRoot));
            var tutorial = Ui("Root/btn_tutorial_lobby", root.gameObject);
            tutorial.AddComponent<Button>();
            tutorial.AddComponent<TutorialButton>().tutorial = "lobby";
            Finish(root.gameObject);
            root.Reset();
            BlankReferences(root.root);
        }

        public void BuildRoom()
        {
            var overlay = Root<RoomOverlay>("RoomOverlay");
            BuildPanel(overlay.gameObject, typeof(RoomOverlayRoot));
            BuildCloudPanel(overlay.gameObject.FindObject("Root"));
            var label = Ui("Root/txt_tutorial_label", overlay.gameObject);
            label.AddComponent<Text>();
            label.AddComponent<LocaleText>().key = "TUTORIAL/lobby";
            var logo = Ui("Root/img_logo", overlay.gameObject);
            logo.AddComponent<Image>();
            logo.AddComponent<LocaleImage>().key = "IMAGE/logo";
            Finish(overlay.gameObject);

            var field = Root<RoomField>("RoomField");
            BuildPanel(field.gameObject, typeof(RoomFieldRoot));
            Finish(field.gameObject);

            overlay.Reset();
            field.Reset();
            BlankReferences(overlay.root);
            BlankReferences(field.root);
        }

        static T Root<T>(string name) where T : Component
        {
            var go = Ui(name, null);
            go.AddComponent<Canvas>();
            return go.AddComponent<T>();
        }

        /// <summary>The object at the path under the parent (a new root when there is none), made as needed.</summary>
        static GameObject Ui(string path, GameObject parent)
        {
            var current = parent;
            foreach (var name in path.Split('/'))
            {
                var found = current != null ? current.transform.Find(name) : null;
                if (found != null)
                {
                    current = found.gameObject;
                    continue;
                }
                var go = new GameObject(name);
                go.AddComponent<RectTransform>();
                if (current != null)
                    go.transform.SetParent(current.transform, false);
                current = go;
            }
            return current;
        }

        static void Assign(object target, string fieldName, object value)
        {
            target.GetType().GetField(fieldName, Fields).SetValue(target, value);
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var field in t.GetFields(Fields))
                    yield return field;
            }
        }

        void BuildPanel(GameObject go, Type panelType)
        {
            foreach (var field in AllFields(panelType))
            {
                var widget = field.GetCustomAttribute<WidgetAttribute>(false);
                if (widget == null)
                    continue;
                var target = widget.path.IsExist() ? Ui(widget.path, go) : go;
                if (field.FieldType.IsArray)
                {
                    var elementType = field.FieldType.GetElementType();
                    foreach (var name in ChildNames(panelType, field))
                        Fill(Ui(name, target), elementType);
                }
                else
                {
                    Fill(target, field.FieldType);
                }
            }
            // Components that a line of code gets from a bound object.
            if (panelType == typeof(RoomFieldRoot))
            {
                Add(go.FindObject("Root/EventBubble"), typeof(Button));
                Add(go.FindObject("Root/EventBubble"), typeof(Image));
            }
            if (panelType == typeof(RoomPanelBottomJob))
            {
                Add(go, typeof(SfxComponent));
                Add(go, typeof(AudioSource));
            }
        }

        void Fill(GameObject go, Type type)
        {
            if (type.IsSubclassOf(typeof(PanelBase)))
            {
                BuildPanel(go, type);
                if (IsPopup(type))
                {
                    go.SetActive(false);
                    go.AddComponent<BackButton>();
                }
            }
            else if (type.IsSubclassOf(typeof(Component)))
                Add(go, type);
        }

        /// <summary>A popup, which the code only ever opens, starts hidden as the scene has it, and the back key
        /// closes it.</summary>
        static bool IsPopup(Type type)
        {
            if (type == typeof(LobbyPanelNotice) || type == typeof(LobbyPanelUnlockCat) || type == typeof(PanelQuit) || type == typeof(RoomConfirmPreview))
                return true;
            for (var t = type; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(RoomConfirmBase<>))
                    return true;
            }
            return false;
        }

        static void Add(GameObject go, Type type)
        {
            if (go.GetComponent(type) == null)
                go.AddComponent(type);
        }

        /// <summary>List fields get as many children as the code indexes; a list the code resizes gets one
        /// template child.</summary>
        static IEnumerable<string> ChildNames(Type panelType, FieldInfo field)
        {
            var cats = Loader.inst.GetTable<CatTable>().stockz;
            switch (panelType.Name + "." + field.Name)
            {
                case "LobbyPanelFloor.doorz":
                    // One door per cat, and one more with no cat behind it.
                    return Numbers(cats.Length + 1);
                case "RoomPanelBottomShop.slotz":
                    return Numbers(6);
                case "LobbyPanelNpcPeddler.slotz":
                    return Numbers(ConstValue.PEDDLER_SLOTZ.Length);
                case "RoomPanelBottomJob.slotz":
                    return Numbers(3);
                case "RoomConfirmToy.toySlotz":
                    return Loader.inst.GetTable<ItemTable>().stockz.Where(p => p.useType == ItemUseType.Toy).Select(p => p.refName);
                case "RoomToySlot.braralio":
                    return cats.Select(p => p.refName);
                default:
                    return Numbers(1);
            }
        }

        static IEnumerable<string> Numbers(int count)
        {
            return Enumerable.Range(0, count).Select(i => i.ToString());
        }

        /// <summary>Every Toggle joins the ToggleGroup of its parent; a ScrollRect gets its scrollbar.</summary>
        static void Finish(GameObject root)
        {
            foreach (var toggle in root.transform.GetComponentAll<Toggle>())
            {
                var parent = toggle.transform.parent;
                if (parent != null && parent.GetComponent<ToggleGroup>() != null)
                    toggle.group = parent.GetComponent<ToggleGroup>();
            }
            foreach (var scrollRect in root.transform.GetComponentAll<ScrollRect>())
                scrollRect.verticalScrollbar = Ui("Scrollbar Vertical", scrollRect.gameObject).AddComponent<Scrollbar>();
        }

        /// <summary>A serialized reference that no [Widget] binds (set by hand in the editor) gets a blank child
        /// of its own.</summary>
        static void BlankReferences(PanelBase panel)
        {
            if (panel == null || panel.gameObject == null)
                return;
            foreach (var field in AllFields(panel.GetType()))
            {
                var value = field.GetValue(panel);
                if (field.GetCustomAttribute<WidgetAttribute>(false) == null)
                {
                    if (value == null && field.IsDefined(typeof(SerializeField), false) && field.FieldType == typeof(GameObject))
                        field.SetValue(panel, Ui(field.Name, panel.gameObject));
                    continue;
                }
                if (value is PanelBase child)
                    BlankReferences(child);
                else if (value is PanelBase[] children)
                {
                    foreach (var item in children)
                        BlankReferences(item);
                }
            }
        }

        /// <summary>CloudDataMgr, which no code creates: an inactive object under the overlay's Root with blank
        /// objects for its public references.</summary>
        static void BuildCloudPanel(GameObject parent)
        {
            var go = Ui("pnl_cloud", parent);
            go.SetActive(false);
            var manager = go.AddComponent<CloudDataMgr>();
            foreach (var field in typeof(CloudDataMgr).GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var child = Ui(field.Name, go);
                // The saved notice is a popup: the code only ever shows it, and the back key closes it.
                child.SetActive(field.Name != "saveCompletePnl");
                if (field.Name == "saveCompletePnl")
                    child.AddComponent<BackButton>();
                if (field.FieldType == typeof(GameObject))
                    field.SetValue(manager, child);
                else
                    field.SetValue(manager, child.AddComponent(field.FieldType));
            }
        }
    }
}
