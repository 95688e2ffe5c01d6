namespace Braralio
{
    public static class ConstValue
    {
        /// <summary>
        /// One peddler slot per kind of goods.
        /// </summary>
        public static readonly ProductSlotType[] PEDDLER_SLOTZ = new ProductSlotType[]
        {
            ProductSlotType.PeddlerEquip,
            ProductSlotType.PeddlerFood,
            ProductSlotType.PeddlerHeal,
            ProductSlotType.PeddlerConsume,
        };

        /// <summary>
        /// Inventory filters: everything, each item type, then each furniture slot.
        /// </summary>
        public static readonly FilterInfo[] FILTERZ = new FilterInfo[]
        {
            new FilterInfo(ItemType.None, ItemEquipType.None),
            new FilterInfo(ItemType.Food, ItemEquipType.None),
            new FilterInfo(ItemType.Consumable, ItemEquipType.None),
            new FilterInfo(ItemType.Miscellaneous, ItemEquipType.None),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Wallpaper),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Floortile),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Rug),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Picture),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Window),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Cattower),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Table),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Chair),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Catbed),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Floordeco),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Cattoilet),
            new FilterInfo(ItemType.Furniture, ItemEquipType.Feedbowl),
        };

        /// <summary>
        /// The gauge reaches half after 0.5 seconds and full after 1 second.
        /// </summary>
        public static readonly LoadingDelay[] LOADING_DELAY = new LoadingDelay[]
        {
            new LoadingDelay(0.5f, 0.5f),
            new LoadingDelay(0.5f, 1.0f),
        };

        /// <summary>
        /// Sprite names in Locale/Title for each language.
        /// </summary>
        public static readonly LocaleData localeTitle = new LocaleData("title_ko", "title_ja", "title_en");
    }
}
