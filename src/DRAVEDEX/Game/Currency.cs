/*
 * Holds one integer balance with its display names and icon. Every write through Amount is clamped
 * and then reported to subscribers as the difference between the new and old stored values.
 */
using UnityEngine;

namespace DRAVEDEX.Game
{
    [System.Serializable]
    public class Currency
    {
        /// <summary>
        /// Amount stays within this inclusive range. Values outside it are cut to the nearest
        /// bound, with a warning.
        /// </summary>
        const int MIN_ALLOWED = 0, MAX_ALLOWED = 999999999;

        public delegate void OnCurrencyChangeEvent(int change);
        public event OnCurrencyChangeEvent OnCurrencyChange;

        [Header("Currency Data:")]
        public string currencyID = "coins";
        public Sprite currencyIcon;
        public string currencyNameSingle = "Coin";
        public string currencyNamePlural = "Coins";
        private int _amount;

        /// <summary>
        /// The constructor goes through the Amount setter, so the starting value is clamped too. No
        /// listener can be attached yet, so no event is raised.
        /// </summary>
        public Currency(int amount)
        {
            Amount = amount;
        }

        public int Amount
        {
            get { return _amount; }
            set
            {
                // Calculate for this event
                int oldValue = _amount;
                // Example: with 10 stored, setting -5 stores 0 and reports a change of -10.
                // Setting the same value again still raises the event, with a change of 0.
                _amount = value;

                // Clamp values
                if (_amount < MIN_ALLOWED)
                {
                    _amount = MIN_ALLOWED;
                    Debug.LogWarning("Currency went below MIN_ALLOWED!");
                }

                if (_amount > MAX_ALLOWED)
                {
                    _amount = MAX_ALLOWED;
                    Debug.LogWarning("Currency went above MAX_ALLOWED!");
                }

                // Listeners get the change after clamping, the same as what is stored.
                int change = _amount - oldValue;

                if (OnCurrencyChange != null)
                {
                    OnCurrencyChange(change);
                }
            }
        }

        public string AmountText => Amount.ToString("N0");

        /// <summary>
        /// Only exactly 1 gives the singular name. The default 0 and every other value, negatives
        /// included, give the plural.
        /// </summary>
        public string GetCurrencyName(int val = 0)
        {
            if (val == 1)
            {
                return currencyNameSingle;
            }
            else
            {
                return currencyNamePlural;
            }
        }

        public bool CanAfford(int amount)
        {
            return Amount >= amount;
        }
    }
}
