/*
 * Declares one table class per kind of game data, each giving its resource path through
 * ILoadableTable, and a DataLoader that gathers them for Global.data. DataLoader takes every table
 * from Loader.inst in its field initializers, so the tables it holds are the ones Loader has when
 * it is constructed, which is the first step of Global.Init. After that, its properties hand out
 * each table's stockz rows; commonTable is passed on whole instead.
 */
namespace Braralio
{
    // Each table is read from Resources/Data/<path>.json as {"stockz": [...]}.

    public class CatTable : BaseTable<CatData>, ILoadableTable { public string path { get { return "Cat"; } } }

    public class LevelUpTable : BaseTable<LevelUpData>, ILoadableTable { public string path { get { return "LevelUp"; } } }

    public class ItemTable : BaseTable<ItemData>, ILoadableTable { public string path { get { return "Item"; } } }

    public class ProductTable : BaseTable<ProductData>, ILoadableTable { public string path { get { return "Product"; } } }

    public class JobTable : BaseTable<JobData>, ILoadableTable { public string path { get { return "Job"; } } }

    public class CatStateTable : BaseTable<CatStateData>, ILoadableTable { public string path { get { return "CatState"; } } }

    public class MemoTable : BaseTable<MemoData>, ILoadableTable { public string path { get { return "Memo"; } } }

    public class EventTable : BaseTable<EventData>, ILoadableTable { public string path { get { return "Event"; } } }

    public class MileageTable : BaseTable<MileageData>, ILoadableTable { public string path { get { return "Mileage"; } } }

    public class NpcSpeakTable : BaseTable<NpcSpeakData>, ILoadableTable { public string path { get { return "NpcSpeak"; } } }

    public class AchieveTable : BaseTable<AchieveData>, ILoadableTable { public string path { get { return "Achieve"; } } }

    /// <summary>
    /// Its rows back every locale lookup: ViewUtil.GetLocaleText finds the row by key through
    /// localez and takes the column for config.localeType.
    /// </summary>
    public class LocaleTable : BaseTable<LocaleData>, ILoadableTable { public string path { get { return "Locale"; } } }

    /// <summary>
    /// The tables Loader has read, as Global.data.
    /// </summary>
    public class DataLoader : ILoader
    {
        /// <summary>
        /// Field initializers run in declaration order when DataLoader is constructed, so
        /// Loader.inst must already be set by then, or the first of them throws
        /// NullReferenceException.
        /// </summary>
        private CatTable m_cat = Loader.inst.GetTable<CatTable>();
        private LevelUpTable m_levelUp = Loader.inst.GetTable<LevelUpTable>();
        private ItemTable m_item = Loader.inst.GetTable<ItemTable>();
        private ProductTable m_product = Loader.inst.GetTable<ProductTable>();
        private JobTable m_job = Loader.inst.GetTable<JobTable>();
        private CatStateTable m_catState = Loader.inst.GetTable<CatStateTable>();
        private MemoTable m_memo = Loader.inst.GetTable<MemoTable>();
        private EventTable m_event = Loader.inst.GetTable<EventTable>();
        private MileageTable m_mileage = Loader.inst.GetTable<MileageTable>();
        private AchieveTable m_achieve = Loader.inst.GetTable<AchieveTable>();
        private NpcSpeakTable m_npcSpeak = Loader.inst.GetTable<NpcSpeakTable>();
        private LocaleTable m_locale = Loader.inst.GetTable<LocaleTable>();
        private CommonTable m_common = Loader.inst.GetTable<CommonTable>();

        /// <summary>
        /// Each property reads the table's stockz on every call rather than keeping its own
        /// reference, so it gives whatever the table holds at that moment.
        /// </summary>
        public CatData[] cat { get { return m_cat.stockz; } }
        public LevelUpData[] levelUp { get { return m_levelUp.stockz; } }
        public ItemData[] item { get { return m_item.stockz; } }
        public ProductData[] product { get { return m_product.stockz; } }
        public JobData[] job { get { return m_job.stockz; } }
        public CatStateData[] catState { get { return m_catState.stockz; } }
        public MemoData[] memoz { get { return m_memo.stockz; } }
        public EventData[] eventz { get { return m_event.stockz; } }
        public MileageData[] mileagez { get { return m_mileage.stockz; } }
        public AchieveData[] achievez { get { return m_achieve.stockz; } }
        public NpcSpeakData[] npcSpeakz { get { return m_npcSpeak.stockz; } }
        public LocaleData[] localez { get { return m_locale.stockz; } }
        /// <summary>
        /// The common table is handed out as the table object itself, not as a row array, so
        /// callers go through its own members.
        /// </summary>
        public CommonTable commonTable { get { return m_common; } }
    }
}
