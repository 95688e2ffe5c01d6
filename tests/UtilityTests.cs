/*
 * Unit tests for the engine helpers: XML-driven object loading, path conversion, array,
 * dictionary, string and vector extensions, transform walking, event triggers, type lookup, panel
 * binding, child links and console logging. Every test instance gets its own temporary folder. The
 * constructor resets Engine to that folder and routes Engine.log into a StringWriter that the log
 * assertions read, and Dispose deletes the folder. The small types declared first are fixtures
 * whose shapes exercise the XML loader and the panel binder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FlyingWormConsole3;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Hosting;
using UnityEngine.UI;
using VoxelBusters.NativePlugins.Demo;
using Xunit;

namespace Braralio.Tests
{
    /// <summary>
    /// Parsed from its name, so the XML value "Playful" selects the second member.
    /// </summary>
    public enum PetMood { Calm, Playful }

    /// <summary>
    /// A plain class with no type attribute, filled in as a nested object through its text field.
    /// </summary>
    public class PetNote
    {
        public string text;
    }

    /// <summary>An XML-loaded object as a game would declare one.</summary>
    public class PetXml : UIXmlObject
    {
        public string title;
        /// <summary>
        /// Starts at 7, so the test can show that a value which fails to parse leaves the default
        /// in place.
        /// </summary>
        public int count = 7;
        public float speed;
        public bool shy;
        public Vector2i spot;
        public PetMood mood;
        public int[] levels;
        public PetNote note;
        public PetXml friend;
        public string key;

        /// <summary>
        /// Receives the resource's file name without folder or extension; loading "Ui/Pets/tom"
        /// gives "tom".
        /// </summary>
        public override void SetKey(string key)
        {
            this.key = key;
        }
    }

    /// <summary>
    /// A second loaded type, used to show that Load and LoadAll reject objects of another subclass.
    /// </summary>
    public class OtherXml : UIXmlObject
    {
    }

    public class StartCountPanel : PanelBase
    {
        /// <summary>
        /// Counts OnStart calls, so the binding test can assert that the child starts exactly once.
        /// </summary>
        public int starts;

        protected override void OnStart()
        {
            starts++;
        }
    }

    /// <summary>A panel whose child panel field a derived panel inherits, as a game panel might declare one.</summary>
    public class ParentPanel : RootPanelBase
    {
        /// <summary>
        /// Declared protected on the base type, so binding a DerivedPanel has to find fields
        /// inherited from base classes; "child" names the game object to bind.
        /// </summary>
        [SerializeField, Widget("child")] protected StartCountPanel child = new StartCountPanel();

        public StartCountPanel Child { get { return child; } }
    }

    public class DerivedPanel : ParentPanel
    {
    }

    /// <summary>Job 24: the library-like utilities anyone can call.</summary>
    public class UtilityTests : IDisposable
    {
        /// <summary>
        /// A Guid in the name gives every test instance its own folder, so tests running side by
        /// side never share files.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "util-test-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter m_log = new StringWriter();

        public UtilityTests()
        {
            Engine.Reset(m_dir, Path.Combine(m_dir, "Resources"));
            Engine.log = m_log;
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        /// <summary>
        /// Writes text under the test's Resources folder, creating any subfolders first.
        /// </summary>
        void WriteResource(string path, string text)
        {
            var file = Path.Combine(m_dir, "Resources", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }

        /// <summary>
        /// The assembly-qualified name put in the val attribute to choose which type an XML element
        /// becomes.
        /// </summary>
        const string PetType = "Braralio.Tests.PetXml, Tests";

        [Fact]
        public void UIXmlObjectLoadFillsFieldsFromTheXmlTextAsset()
        {
            // count holds "many", which does not parse as an int, so the asserts expect count to
            // stay 7.
            WriteResource("Ui/Pets/tom.xml", "<?xml version=\"1.0\"?>" +
                "<pet val=\"" + PetType + "\"><title val=\"Tom\"/><speed val=\"1.5\"/><shy val=\"true\"/>" +
                "<spot val=\"3, 4\"/><mood val=\"Playful\"/><levels><i val=\"1\"/><i val=\"2\"/></levels>" +
                "<note><text val=\"hello\"/></note><friend val=\"" + PetType + "\"><title val=\"Kit\"/></friend>" +
                "<count val=\"many\"/></pet>");

            // A system whose numbers take a decimal comma still reads the file's dot.
            var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            // With "." as the group separator, a culture-dependent parse would read "1.5" as 15,
            // so getting 1.5 proves the loader parses without regard to culture.
            comma.NumberFormat.NumberGroupSeparator = ".";
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = comma;
            PetXml pet;
            // The finally block restores the culture even if Load throws, so later tests never run
            // under the comma culture.
            try { pet = UIXmlObject.Load<PetXml>("Ui/Pets/tom"); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

            Assert.Equal("Tom", pet.title);
            Assert.Equal(1.5f, pet.speed);
            Assert.True(pet.shy);
            Assert.True(pet.spot == new Vector2i(3, 4));
            Assert.Equal(PetMood.Playful, pet.mood);
            Assert.Equal(new[] { 1, 2 }, pet.levels);
            Assert.Equal("hello", pet.note.text);
            // The nested friend becomes a PetXml of its own through its val attribute.
            Assert.Equal("Kit", pet.friend.title);
            Assert.Equal(7, pet.count);
            Assert.Equal("tom", pet.key);
            Assert.Equal(HideFlags.DontSave, pet.hideFlags);
        }

        [Fact]
        public void UIXmlObjectLoadAllKeepsOnlyObjectsOfTheAskedType()
        {
            // b.xml sits in a subfolder and starts with a comment, c names OtherXml, d names an
            // unknown type and e has no type. Only A and B come back, which shows the search takes
            // in subfolders and skips a leading comment.
            WriteResource("Ui/All/a.xml", "<pet val=\"" + PetType + "\"><title val=\"A\"/></pet>");
            WriteResource("Ui/All/sub/b.xml", "<!-- B --><pet val=\"" + PetType + "\"><title val=\"B\"/></pet>");
            WriteResource("Ui/All/c.xml", "<pet val=\"Braralio.Tests.OtherXml, Tests\"/>");
            WriteResource("Ui/All/d.xml", "<pet val=\"No.Such.Type, Tests\"/>");
            WriteResource("Ui/All/e.xml", "<pet/>");

            var pets = UIXmlObject.LoadAll<PetXml>("Ui/All");

            // Sorted because the order in which files are found is not part of the check.
            Assert.Equal(new[] { "A", "B" }, pets.Select(p => p.title).OrderBy(t => t));
            // Load returns null, rather than throwing, for an unknown type and for a type other
            // than the one asked for.
            Assert.Null(UIXmlObject.Load<PetXml>("Ui/All/d"));
            Assert.Null(UIXmlObject.Load<PetXml>("Ui/All/c"));
        }

        [Fact]
        public void PathUtilityConvertsBetweenAssetAndResourcePaths()
        {
            // Bind drops the slashes where parts meet ("a/", "/b", "c" gives "a/b/c"), treats a
            // newline as a separator ("x\ny" gives "x/y"), and gives empty when only slashes and
            // blanks are passed.
            Assert.Equal("a/b/c", PathUtility.Bind("a/", "/b", "c"));
            Assert.Equal("x/y", PathUtility.Bind("x\ny"));
            Assert.Equal(string.Empty, PathUtility.Bind("/", ""));
            Assert.Equal("Assets/Resources/UI/icon", PathUtility.ResourceToAsset("UI/icon"));
            Assert.Equal("Assets/Resources/UI/icon.png", PathUtility.ResourceToAsset("UI/icon", "png"));
            // AssetToResource removes the "Assets/Resources/" prefix and the extension.
            // FullToAsset turns a path under Application.dataPath into an "Assets/..." path and
            // returns empty for a path outside it.
            Assert.Equal("UI/icon", PathUtility.AssetToResource("Assets/Resources/UI/icon.png"));
            Assert.Equal("Assets/A/b.png", PathUtility.FullToAsset(Path.Combine(Application.dataPath, "A/b.png")));
            Assert.Equal(string.Empty, PathUtility.FullToAsset("/elsewhere/A/b.png"));
        }

        [Fact]
        public void ArrayAndContainerExtensionsHandleMissesAndSizes()
        {
            var numbers = new[] { 3, 5, 8 };
            // A miss returns default(T), so searching for a value above 9 yields 0.
            Assert.Equal(5, numbers.Find(n => n > 4));
            Assert.Equal(0, numbers.Find(n => n > 9));
            Assert.Equal(2, numbers.FindIndex(n => n == 8));
            Assert.Equal(1, numbers.FindIndex(5));
            // The value overload of FindIndex returns -1 when looking for null in an array with no
            // null.
            Assert.Equal(-1, new string[] { "a" }.FindIndex((string)null));
            // GetSafe returns null for an index past the end and for a null array.
            Assert.Null(new[] { "a" }.GetSafe(1));
            Assert.Null(((string[])null).GetSafe(0));
            var seen = new List<string>();
            numbers.ForEachIndex((n, i) => seen.Add(i + ":" + n));
            ((int[])null).ForEach(n => seen.Add("never"));
            Assert.Equal(new[] { "0:3", "1:5", "2:8" }, seen);

            // ToNewArray copies into a new array of the given length, cutting off extra items or
            // padding with default: length 4 gives 3, 5, 8, 0.
            Assert.Equal(new[] { 3, 5 }, numbers.ToNewArray(2));
            Assert.Equal(new[] { 3, 5, 8, 0 }, numbers.ToNewArray(4));
            var deleted = new List<int>();
            // Shrinking to 1 hands the dropped 5 and 8 to the delete callback. numbers still holds
            // 3, 5, 8 afterwards, because growing it to 4 next gives 3, 5, 8 and one created 9.
            // Asking for the current length returns the same array instance.
            Assert.Equal(new[] { 3 }, numbers.Resize(1, () => 9, deleted.Add));
            Assert.Equal(new[] { 5, 8 }, deleted);
            Assert.Equal(new[] { 3, 5, 8, 9 }, numbers.Resize(4, () => 9, null));
            Assert.Same(numbers, numbers.Resize(3, null, null));
            // Only the added slot is given a new object, so index 0 stays null until FillToEmpty
            // fills every null slot.
            var notes = new PetNote[2].ResizeWithObj(3);
            Assert.Null(notes[0]);
            Assert.NotNull(notes[2]);
            notes.FillToEmpty();
            Assert.All(notes, Assert.NotNull);

            var dic = new Dictionary<string, PetNote>();
            // GetSafe returns null for a missing key. GetOrCreate adds an object once and then
            // returns that same instance, and ToArray yields the values.
            Assert.Null(dic.GetSafe("x"));
            var created = dic.GetOrCreate("x");
            Assert.Same(created, dic.GetOrCreate("x"));
            Assert.Equal(new[] { created }, dic.ToArray());
        }

        [Fact]
        public void StringVectorAndValueExtensions()
        {
            // A null string counts as empty, while a single space counts as existing.
            Assert.True(((string)null).IsEmpty());
            Assert.True(" ".IsExist());
            Assert.Equal(0f, new Vector2(1f, 2f).ToVector3().z);
            Assert.Equal(2f, new Vector2(1f, 2f).ToVector3().y);
            // (0, 3) points along y, so its angle from the x axis is π/2; the check uses 5 decimal
            // places.
            Assert.Equal((float)(Math.PI / 2), new Vector2(0f, 3f).ToRad(), 5);
            Assert.Equal(new[] { false, true, true, false }, new[] { (false, false), (false, true), (true, false), (true, true) }.Select(p => p.Item1.CalcXOR(p.Item2)));
            // Division truncates toward zero (-7 / 2 gives -3), the remainder keeps the dividend's
            // sign (-7 % 3 gives -1), and a zero divisor gives 0 instead of throwing.
            Assert.Equal(-3, (-7).GetSafeDivide(2));
            Assert.Equal(0, 7.GetSafeDivide(0));
            Assert.Equal(-1, (-7).GetSafeRemainder(3));
            Assert.Equal(0, 7.GetSafeRemainder(0));
            Assert.True(new Vector2i(1, -1) != Vector2i.zero);
            Assert.Equal("(3,-1)", new Vector2i(3, -1).ToString());
        }

        [Fact]
        public void ExtensionsOfUnityObjectWalkAndFindChildren()
        {
            var root = new GameObject("root");
            var a = new GameObject("a");
            a.transform.SetParent(root.transform);
            var b = new GameObject("b");
            b.transform.SetParent(a.transform);
            var text = b.AddComponent<Text>();
            var rootText = root.AddComponent<Text>();
            var c = new GameObject("c");
            c.transform.SetParent(root.transform);
            c.SetActive(false);
            var hiddenText = c.AddComponent<Text>();

            // Only direct children are listed, including the inactive c, so the grandchild b is
            // not included.
            Assert.Equal(new[] { a.transform, c.transform }, root.transform.GetChildAll());
            // The root's own component comes first, then components depth first (a/b, then c),
            // with inactive objects included.
            Assert.Equal(new[] { rootText, text, hiddenText }, root.transform.GetComponentAll<Text>());
            Assert.Same(text, root.FindComponent<Text>("a/b"));
            // The path is resolved from the component's game object, the same as from the game
            // object itself.
            Assert.Same(text, rootText.FindComponent("a/b", typeof(Text)));
            Assert.Null(root.FindComponent<Image>("a/b"));
            Assert.Null(root.FindObject("a/x"));
            Assert.Same(b, rootText.FindObject("a/b"));
            // Objects without the component, such as a, are skipped rather than giving null.
            Assert.Equal(new[] { text, hiddenText }, new[] { a, b, c }.GetExistsComponent<Text>());

            UnityEngine.Object[] objects = { text, a, hiddenText };
            // ConvertObject keeps every position and puts null where the type does not match.
            // After c is destroyed, ConvertExistObject is expected to leave out both the
            // non-matching entry and the destroyed hiddenText.
            Assert.Equal(new[] { text, null, hiddenText }, objects.ConvertObject<Text>());
            UnityEngine.Object.Destroy(c);
            Assert.Equal(new[] { text }, objects.ConvertExistObject<Text>());
        }

        [Fact]
        public void ExtensionOfUIAddsTriggersThatPassArgumentsAndTheDelta()
        {
            var trigger = new GameObject("trigger").AddComponent<EventTrigger>();
            var calls = new List<string>();
            // Extra arguments are bound when a trigger is registered, and up triggers also receive
            // the pointer delta.
            trigger.AddClickTrigger(() => calls.Add("click"));
            trigger.AddClickTrigger<int>(n => calls.Add("click " + n), 1);
            trigger.AddClickTrigger<int, string>((n, s) => calls.Add("click " + n + s), 2, "b");
            trigger.AddUpTrigger(d => calls.Add("up " + d.x));
            trigger.AddUpTrigger<int>((d, n) => calls.Add("up " + d.x + " " + n), 3);
            trigger.AddUpTrigger<int, int>((d, n, m) => calls.Add("up " + d.x + " " + (n + m)), 3, 4);

            var data = new PointerEventData { delta = new Vector2(5f, 0f) };
            foreach (var entry in trigger.triggers)
                entry.callback.Invoke(data);

            // Running every entry with a delta of (5, 0) yields the calls in registration order;
            // "up 5 7" shows that both bound arguments, 3 and 4, arrive.
            Assert.Equal(new[] { "click", "click 1", "click 2b", "up 5", "up 5 3", "up 5 7" }, calls);
            // Each up registration adds its own PointerUp entry rather than sharing one.
            Assert.Equal(3, trigger.triggers.Count(e => e.eventID == EventTriggerType.PointerUp));
        }

        [Fact]
        public void TypeUtilityFindsGameTypesAndOrdersFieldsFromTheBase()
        {
            // A namespace-qualified name without an assembly is enough to find the type, while an
            // unknown or empty name gives null.
            Assert.Equal(typeof(Loader), TypeUtility.GetEngineType("Braralio.Loader"));
            Assert.Null(TypeUtility.GetEngineType("Braralio.NoSuchType"));
            Assert.Null(TypeUtility.GetEngineType(string.Empty));
            var names = TypeUtility.GetSortedField(typeof(RoomConfirmSystemMsg)).Select(f => f.Name).ToList();
            // m_gameObject coming before confirmBtn shows that fields from the base type are
            // listed ahead of the derived type's fields.
            Assert.True(names.IndexOf("m_gameObject") < names.IndexOf("confirmBtn"));
            Assert.True(names.IndexOf("confirmBtn") < names.IndexOf("msgText"));
        }

        [Fact]
        public void PanelBaseBindsAndStartsAnInheritedChildPanelOnce()
        {
            var root = new GameObject("panel_root");
            new GameObject("child").transform.SetParent(root.transform);
            var panel = new DerivedPanel();
            // ResetAll binds the panel to the object named "panel_root", and InitAll then starts
            // it together with its child panels.
            panel.ResetAll("panel_root");
            panel.InitAll();

            Assert.Same(root.transform.Find("child").gameObject, panel.Child.gameObject);
            Assert.Equal(1, panel.Child.starts);
        }

        [Fact]
        public void ChildLinksResolveTheirPathUnderARoot()
        {
            var root = new GameObject("root");
            var child = new GameObject("label");
            child.transform.SetParent(root.transform);
            var text = child.AddComponent<Text>();

            // Each link looks up its path under the root at Init, so a component of the wrong type
            // or a missing path leaves value null.
            var textLink = new ChildTextLink("label");
            textLink.Init(root.transform);
            var imageLink = new ChildImageLink("label");
            imageLink.Init(root.transform);
            var objLink = new ChildObjLink("missing");
            objLink.Init(root.transform);

            Assert.Same(text, textLink.value);
            Assert.Null(imageLink.value);
            Assert.Null(objLink.value);
        }

        [Fact]
        public void CloseParentPanelHidesItsParent()
        {
            var panel = new GameObject("panel");
            var button = new GameObject("close");
            button.transform.SetParent(panel.transform);
            // CloseParent deactivates the game object that is the button's parent.
            button.AddComponent<CloseParentPanel>().CloseParent();
            Assert.False(panel.activeSelf);
        }

        [Fact]
        public void FurniturePrefabCopiesTheArchetypeChildrenUnderEachPiece()
        {
            var archetype = new GameObject("archetype");
            archetype.AddComponent<RectTransform>().localPosition = new Vector3(2f, 3f, 0f);
            foreach (var name in new[] { "spot_a", "spot_b" })
                new GameObject(name).transform.SetParent(archetype.transform);
            var holder = new GameObject("holder");
            foreach (var name in new[] { "rug", "bed" })
            {
                var piece = new GameObject(name);
                piece.AddComponent<Image>();
                piece.transform.SetParent(holder.transform);
            }
            var furniture = holder.AddComponent<FurniturePrefab>();
            furniture.archyType = archetype;
            Engine.Frame();

            // The archetype sits at (2, 3, 0) and has two children, and both pieces under holder
            // carry an Image.
            furniture.PrefabChildMake();

            // Each piece receives a clone of each archetype child, and its local y position is
            // taken from the archetype.
            foreach (var piece in holder.transform.GetChildAll())
            {
                Assert.Equal(new[] { "spot_a(Clone)", "spot_b(Clone)" }, piece.GetChildAll().Select(t => t.name));
                Assert.Equal(3f, piece.localPosition.y);
            }
        }

        [Fact]
        public void ConsoleToolsAndTimeRecordWriteToTheLog()
        {
            // LogToFilter and Watch each write the message followed by a CPAPI line. Disposing
            // TimeRecord logs the label with the elapsed time, and adding the remote server logs
            // that it is disabled.
            ConsoleProDebug.LogToFilter("hunger low", "Cats");
            ConsoleProDebug.Watch("gold", "120");
            using (new TimeRecord("loading"))
            {
            }
            new GameObject("server").AddComponent<ConsoleProRemoteServer>();

            var lines = m_log.ToString();
            Assert.Contains("hunger low\nCPAPI:{\"cmd\":\"Filter\" \"name\":\"Cats\"}", lines);
            Assert.Contains("gold : 120\nCPAPI:{\"cmd\":\"Watch\" \"name\":\"gold\"}", lines);
            Assert.Contains("loading : 00:00:00", lines);
            Assert.Contains("Console Pro Remote Server is disabled", lines);
        }

        [Fact]
        public void PluginDemoScreensCanBeAddedToAnObject()
        {
            var go = new GameObject("demo");
            go.AddComponent<AddressBookDemo>();
            go.AddComponent<BillingDemo>();
            go.AddComponent<WebViewDemo>();
            go.AddComponent<Utility>();
            Engine.Frame();

            // The three demos count as NPDisabledFeatureDemo components and Utility adds one more,
            // making 4. After a frame, Utility has logged a screenshot capture, and its path lies
            // under the test folder.
            Assert.Equal(4, go.GetComponents<NPDisabledFeatureDemo>().Length + go.GetComponents<Utility>().Length);
            Assert.Contains("CaptureScreenshot: Screenshot.png", m_log.ToString());
            Assert.Equal(Path.Combine(m_dir, "Screenshot.png"), Utility.GetScreenshotPath());
        }
    }
}
