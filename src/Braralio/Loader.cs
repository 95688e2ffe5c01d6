/*
 * Boots the game from a loading scene: at Start a coroutine fills lookup dictionaries with JSON
 * tables, sprites, prefabs, fonts and the root objects of additively loaded scenes, while the App
 * component stays disabled. Loading steps are lazy iterators queued in a list and stepped one
 * frame at a time, so the singleton and dictionaries exist before any step runs. A failing step is
 * logged and dropped, and the next step starts. After a timed gauge animation, the loading canvas
 * is hidden, App is enabled and the view starts. The getters are meant for use only after loading
 * finishes, because the dictionaries are created in the coroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using static UnityEngine.MonoBehaviourInterface;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;

namespace Braralio
{
    public class Loader : MonoBehaviour, IStart, IAwake
    {
        // public properties
        public static Loader inst { get; private set; }

        // private fields
        private Dictionary<Type, object> m_rootStorage;
        private Dictionary<string, Font> m_fontStorage;
        private Dictionary<string, Sprite> m_spriteStorage;
        private Dictionary<string, GameObject> m_prefabStorage;
        private AudioSource m_bgmSource;

        /// <summary>
        /// Needs the AudioSource found in Awake, so calling it before Awake runs would dereference
        /// a null field.
        /// </summary>
        public void UseBgm(bool use)
        {
            if (use)
            {
                m_bgmSource.Play();
            }
            else
            {
                m_bgmSource.Stop();
            }
        }

        public void Awake()
        {
            m_bgmSource = GetComponent<AudioSource>();
            // Awake runs before Start, so background music follows the config setting before any
            // loading begins.
            UseBgm(Global.config.useBgm);
        }

        public void Start()
        {
            StartCoroutine(Loading());
        }

        /// <summary>
        /// Throws when the type was never registered, but can return null when ReadTable failed,
        /// because LoadingTable stores that null under the type key.
        /// </summary>
        public T GetTable<T>() where T : class, ILoadableTable, new()
        {
            if(!m_rootStorage.ContainsKey(typeof(T)))
            {
                throw new System.Exception(string.Format("Table [{0}] is not exist", typeof(T).ToString()));
            }

            var table = m_rootStorage[typeof(T)] as T;

            return table;
        }

        public GameObject GetPrefab(string name)
        {
            if(!m_prefabStorage.ContainsKey(name))
            {
                return null;    
            }

            return m_prefabStorage[name];
        }

        public Font GetFont(string name)
        {
            if(!m_fontStorage.ContainsKey(name))
            {
                return null;
            }

            return m_fontStorage[name];
        }

        /// <summary>
        /// Root components are keyed by their runtime type in SceneLoaded, and the camera is keyed
        /// by typeof(Camera) in LoadingData.
        /// </summary>
        public T GetRootObject<T>() where T : Component
        {
            if(!m_rootStorage.ContainsKey(typeof(T)))
            {
                throw new System.Exception(string.Format("Root [{0}] is not exist", typeof(T).ToString()));
            }

            var table = (T)m_rootStorage[typeof(T)];

            return table;
        }

        /// <summary>
        /// Returns null for an empty name or a name no atlas registered, including sprites the name
        /// filter in LoadingAtlas skipped.
        /// </summary>
        public Sprite GetSprite(string name)
        {
            if(name.IsEmpty())
            {
                return null;
            }

            if(!m_spriteStorage.ContainsKey(name))
            {
                return null;
            }

            return m_spriteStorage[name];
        }

        private IEnumerator Loading()
        {
            // Set here rather than in Awake, so inst is null until this object's Start runs.
            inst = this;
            m_rootStorage = new Dictionary<Type, object>();
            m_spriteStorage = new Dictionary<string, Sprite>();
            m_prefabStorage = new Dictionary<string, GameObject>();
            m_fontStorage = new Dictionary<string, Font>();

            var app = GetComponent<App>();
            // Kept disabled until every step and the gauge animation finish, so App does not run
            // against half-filled storage.
            app.enabled = false;

            List<IEnumerator> allLoadingProcess = new List<IEnumerator>();

            // Nothing in these iterators runs until MoveNext, so this list only fixes their order:
            // version check, tables, atlases, prefabs, scenes, fonts, then module init.
            allLoadingProcess.Add(PlayStoreVersionCheck());

            allLoadingProcess.Add(LoadingData());
            allLoadingProcess.Add(LoadingAtlas("Atlas/Furniture"));
            allLoadingProcess.Add(LoadingAtlas("Atlas/Character"));
            allLoadingProcess.Add(LoadingAtlas("Atlas/Use"));
            allLoadingProcess.Add(LoadingAtlas("Atlas/Common"));
            allLoadingProcess.Add(LoadingPrefab("Prefabs/def"));
            allLoadingProcess.Add(LoadingPrefab("Prefabs/Cat"));
            allLoadingProcess.Add(LoadingCanvas("Lobby"));
            allLoadingProcess.Add(LoadingCanvas("Room"));

            // loading item prefab
            for (ItemEquipType itemType = ItemEquipType.Wallpaper; itemType < ItemEquipType.Max; ++itemType)
            {
                var itemPrefabPath = PathUtility.Bind("Prefabs", itemType.ToString());
                allLoadingProcess.Add(LoadingPrefab(itemPrefabPath));
            }

            // loading locale data
            allLoadingProcess.Add(LoadingFont("Locale/Font"));

            // init module
            allLoadingProcess.Add(Global.Init());

            // scene loaded
            SceneManager.sceneLoaded += SceneLoaded;
            var starterScene = GameObject.FindObjectOfType<LoadingCanvas>();

            starterScene.SetGuage(0.0f);

            // process loading
            for(int i =0; i < allLoadingProcess.Count; ++i)
            {
                var curLoadingProcess = allLoadingProcess[i];
                while(true)
                {
                    var isNext = false;

                    // An exception makes isNext stay false, so the failing step ends early and the
                    // loop moves on to the next one.
                    try
                    {
                        isNext = curLoadingProcess.MoveNext();
                    }
                    catch(Exception e)
                    {
                        DebugOverlay.Log(e);
                    }

                    if(!isNext)
                    {
                        break;
                    }

                    // Yields once per MoveNext, so each step takes at least one frame and a step
                    // with no yield still costs one frame.
                    yield return null;
                }
            }

            // loading aniamtion
            float lastTime = Time.time;
            starterScene.SetGuage(0.0f);
            // Each entry waits for its duration after the previous deadline, not after the current
            // frame. For example, durations 0.5 and 0.3 set their gauge values at about 0.5 s and
            // 0.8 s.
            for(int i = 0; i < ConstValue.LOADING_DELAY.Length; ++i)
            {
                var delay = ConstValue.LOADING_DELAY[i];
                while(true)
                {
                    var curTime = Time.time;

                    if(lastTime + delay.duration < curTime)
                    {
                        starterScene.SetGuage(delay.guageVal);
                        lastTime += delay.duration;
                        break;
                    }

                    yield return null;
                }
            }

            // Unsubscribed only after the gauge animation, so scenes loaded during that time are
            // still captured.
            SceneManager.sceneLoaded -= SceneLoaded;

            {
                float startTime = Time.time;
                // Time.time stays the same within a frame, so the first check always passes and
                // this waits one frame, or ends at once on a left-button release.
                while(!Input.GetMouseButtonUp(0) && Time.time - startTime <= 0.0f)
                {
                    yield return null;
                }
            }

            starterScene.gameObject.SetActive(false);
            app.enabled = true;

            // end
            Global.view.Start();
        }

        private IEnumerator PlayStoreVersionCheck()
        {
            // Fetches the public store page of the listed package to compare its version with the
            // installed build.
            string url = string.Format("https://play.google.com/store/apps/details?id={0}", "com.example.app");
            var www = new WWW(url);

            // Yielding the WWW waits for the request to end. The loop below then gives isDone at
            // most two more seconds.
            yield return www;

            if (www.error == null)
            {
                var startTime = Time.time;
                while (!www.isDone)
                {
                    if (Time.time > startTime + 2.0f)
                    {
                        yield break;
                    }
                    yield return null;
                }

                var index = www.text.IndexOf("softwareVersion");
                if (index > 0)
                {
                    // Reads the 30 characters from the marker and takes the text between the first
                    // '>' and the first '<'. For example, softwareVersion">1.2.3</div> gives
                    // 1.2.3.
                    var indicator = www.text.Substring(index, 30);
                    var start = indicator.IndexOf(">");
                    var end = indicator.IndexOf("<");
                    string storeVersion = indicator.Substring(start + 1, end - start - 1);
                    storeVersion = storeVersion.Trim(' ');
                    string localVersion = Application.version;

                    // The store page opens only if both strings parse as versions and the store
                    // one is higher. For example, 1.2.3 against a local 1.2.0 opens it.
                    if (System.Version.TryParse(storeVersion, out var store) && System.Version.TryParse(localVersion, out var local) && store > local)
                    {
                        Application.OpenURL(url);
                    }
                }
            }
            yield break;
        }

        private IEnumerator LoadingAtlas(string path)
        {
            var sprites = Resources.LoadAll<Sprite>(path);
            foreach(var iter in sprites)
            {
                var reg = new Regex(@"^[a-zA-Z0-9_ ]+$");
                // Only names of letters, digits, underscores and spaces are kept, and on a
                // duplicate name the first sprite found wins.
                if(!reg.IsMatch(iter.name))
                {
                    continue;
                }

                if(!m_spriteStorage.ContainsKey(iter.name))
                {
                    m_spriteStorage.Add(iter.name, iter);
                }
            }

            yield break;
        }

        private IEnumerator LoadingFont(string path)
        {
            var fonts = Resources.LoadAll<Font>(path);
            foreach(var iter in fonts)
            {
                // Add throws on a duplicate font name, which the step loop logs, and any fonts
                // after it are skipped.
                m_fontStorage.Add(iter.name, iter);
            }

            yield break;
        }

        private IEnumerator LoadingPrefab(string path)
        {
            var prefabs = Resources.LoadAll<GameObject>(path);
            foreach(var iter in prefabs)
            {
                // The first prefab with a given name wins, so earlier folders in the queue take
                // priority over later ones.
                if(!m_prefabStorage.ContainsKey(iter.name))
                {
                    m_prefabStorage.Add(iter.name, iter);
                }
            }

            yield break;
        }

        private IEnumerator LoadingData()
        {
            var mainCamera = FindObjectOfType<Camera>();
            // The first Camera found in loaded scenes is registered, so GetRootObject<Camera>
            // returns it.
            m_rootStorage.Add(typeof(Camera), mainCamera);

            LoadingTable<CommonTable>();
            LoadingTable<CatTable>();
            LoadingTable<LevelUpTable>();
            LoadingTable<ItemTable>();
            LoadingTable<ProductTable>();
            LoadingTable<JobTable>();
            LoadingTable<CatStateTable>();
            LoadingTable<MemoTable>();
            LoadingTable<EventTable>();
            LoadingTable<MileageTable>();
            LoadingTable<NpcSpeakTable>();
            LoadingTable<AchieveTable>();
            LoadingTable<LocaleTable>();

            yield break;
        }

        private void LoadingTable<T> () where T : class, ILoadableTable, new()
        {
            var table = ReadTable<T>();
            // A null table from ReadTable is still added. A type registered twice makes Add throw,
            // and the rest of LoadingData is skipped.
            m_rootStorage.Add(typeof(T), table);
        }

        private IEnumerator LoadingCanvas(string sceneName)
        {
            var asyncOp = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

            while(!asyncOp.isDone)
            {
                yield return null;
            }

            yield break;
        }

        private IEnumerator InitAction(Action action)
        {
            action.Invoke();

            yield break;
        }

        private void SceneLoaded(Scene scene, LoadSceneMode sceneMode)
        {
            // Roots tagged EditorOnly are destroyed. Each other root must carry a
            // LoadableMonoBehaviour, is registered under that component's type, and is deactivated
            // until something shows it.
            var roots = scene.GetRootGameObjects();
            roots.ForEach((p) =>
            {
                if(p.CompareTag("EditorOnly"))
                {
                    Destroy(p.gameObject);
                    return;
                }

                var loadableMonoBehaviour = p.GetComponent<LoadableMonoBehaviour>();
                m_rootStorage.Add(loadableMonoBehaviour.GetType(), loadableMonoBehaviour);
                p.SetActive(false);
            } );

            // Moves the registered objects into the active scene, so they outlive the loaded
            // scene.
            SceneManager.MergeScenes(scene, SceneManager.GetActiveScene());
        }

        public static T ReadTable<T>() where T : class, ILoadableTable, new()
        {
            try
            {
                // The table's own path picks a TextAsset under Data, and PopulateObject fills the
                // new instance from its JSON text.
                var table = new T();
                var tablePath = PathUtility.Bind("Data", table.path);
                var loadedFile = Resources.Load<TextAsset>(tablePath);
                JsonConvert.PopulateObject(loadedFile.text, table);

                return table;
            }
            catch(Exception e)
            {
                Debug.LogFormat("LoadTable : {0}", typeof(T));
                Debug.LogException(e);

                return null;
            }
        }



    }
}
