using System;
using System.Globalization;
using UnityEngine;

namespace DRAVEDEX.Game
{
    /// <summary>
    /// An amount of money in dollars and cents, cents always 0 to 99 (-0.50 is -1 dollars and 50
    /// cents). Every change raises OnMoneyChange with the change, both parts carrying its sign.
    /// </summary>
    [Serializable]
    public class Money
    {
        public int dollars;
        public int cents;

        public enum Context
        {
            MAINMENU,
        }

        public delegate void OnMoneyChangeEvent(int changeD, int changeC);
        public event OnMoneyChangeEvent OnMoneyChange;

        public Money(float value)
        {
            SetTotalCents(Mathf.RoundToInt(value * 100));
        }

        public Money(int dollars, int cents)
        {
            SetTotalCents(dollars * 100 + cents);
        }

        private int TotalCents => dollars * 100 + cents;

        private void SetTotalCents(int total)
        {
            dollars = (int)Math.Floor(total / 100.0);
            cents = total - dollars * 100;
        }

        private void Change(int changeCents)
        {
            SetTotalCents(TotalCents + changeCents);
            OnMoneyChange?.Invoke(changeCents / 100, changeCents % 100);
        }

        public float getMoneyValue()
        {
            return TotalCents / 100f;
        }

        public string getMoneyString()
        {
            return getMoneyString(true);
        }

        /// <summary>
        /// "$1,234.50"; without cents "$1,234"; a size under 100 shows the cents smaller, e.g.
        /// "$12&lt;size=75%&gt;.50&lt;/size&gt;".
        /// </summary>
        public string getMoneyString(bool showCents, int size = 100)
        {
            int total = Math.Abs(TotalCents);
            string text = (TotalCents < 0 ? "-$" : "$") + (total / 100).ToString("N0", CultureInfo.InvariantCulture);
            if (!showCents)
                return text;
            string centsText = "." + (total % 100).ToString("00");
            return size == 100 ? text + centsText : text + "<size=" + size + "%>" + centsText + "</size>";
        }

        public string getMoneyString(bool showCents, Context context)
        {
            // Menus show the cents at three quarters size.
            return getMoneyString(showCents, 75);
        }

        public void addMoney(float amount)
        {
            Change(Mathf.RoundToInt(amount * 100));
        }

        public void addMoney(Money money)
        {
            Change(money.TotalCents);
        }

        public void takeMoney(Money money)
        {
            Change(-money.TotalCents);
        }

        public void takeMoney(int dollars, int cents)
        {
            Change(-(dollars * 100 + cents));
        }

        public bool canAfford(Money money)
        {
            return TotalCents >= money.TotalCents;
        }

        /// <summary>
        /// 0.25 adds a quarter of the amount, rounded to the cent.
        /// </summary>
        public void increaseByPercent(float percent)
        {
            Change(Mathf.RoundToInt(TotalCents * percent));
        }

        public Money getMultipliedValue(int factor)
        {
            return new Money(0, TotalCents * factor);
        }

        public void Clear()
        {
            Change(-TotalCents);
        }
    }
}
