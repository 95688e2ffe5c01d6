/*
 * Single settings table that reports "Common" as its ILoadableTable path, gathering refresh
 * intervals, NPC settings, heart gains per action, currency ranges and limits, starting money and
 * items, and purchase lists.
 */
namespace Braralio {
  public class CommonTable : ILoadableTable {
    public int shopRefreshSec;
    public int houseRefreshSec;
    public float enableHungerRateAtFood;
    /// <summary>
    /// Every nested object and array starts non-null, with arrays empty, so a fresh table can be
    /// read without null checks; numeric fields start at zero.
    /// </summary>
    public BaseNpcData butler = new BaseNpcData();
    public CatGodData catGod = new CatGodData();
    public PeddlerData peddler = new PeddlerData();
    public NewsBoyData newsboy = new NewsBoyData();
    public HeartPerAction heartAtFood = new HeartPerAction();
    public HeartPerAction heartAtToy = new HeartPerAction();
    public MinMaxData goldPocket = new MinMaxData();
    public MinMaxData gemPocket = new MinMaxData();
    public MoneyData maxMoney = new MoneyData();
    public MoneyData startMoney = new MoneyData();

    public MinMaxData sickPeriodSec = new MinMaxData();

    public MinMaxData eventPeriodSec = new MinMaxData();

    public MinMaxData memoPeriodSec = new MinMaxData();

    public string[] startBraralio = new string[0];
    public PurchaseData[] cashOncePurchasez = new PurchaseData[0];
    public PurchaseData[] cashLoopPurchasez = new PurchaseData[0];

    public ItemAmountData[] startItemz = new ItemAmountData[0];

    public string path { get { return "Common"; } }
  }
}
