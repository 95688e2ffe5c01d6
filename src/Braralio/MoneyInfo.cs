/*
 * Serializable currency balances whose setters clamp each value between 0 and the per-currency
 * maximum in the common table. Global.data must be loaded before any setter runs. Example: gold
 * max 999 and gold = 1200 stores 999; gold -= 50 from 30 stores 0.
 */
using UnityEngine;

namespace Braralio
{
    [System.Serializable]
    public class MoneyInfo
    {
        [SerializeField]
        private int m_gold;
        [SerializeField]
        private int m_gem;
        [SerializeField]
        private int m_heart;

        public int gold
        {
            get { return m_gold; }
            set { m_gold = Mathf.Clamp(value, 0, Global.data.commonTable.maxMoney.gold); }
        }
        public int gem
        {
            get { return m_gem; }
            set { m_gem = Mathf.Clamp(value, 0, Global.data.commonTable.maxMoney.gem); }
        }
        public int heart
        {
            get { return m_heart; }
            set { m_heart = Mathf.Clamp(value, 0, Global.data.commonTable.maxMoney.heart); }
        }
    }
}
