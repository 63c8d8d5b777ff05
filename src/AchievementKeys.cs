/// <summary>
/// The achievements' Steam API names.
/// </summary>
public enum AchievementKeys
{
    ACH_FIRST_CAKE_SOLD,
    ACH_FIRST_CUSTOMER,
    ACH_CUSTOMERS_100,
    ACH_BAKED_100_COOKIES,
    ACH_LEMON_HARVEST,
    ACH_REMODEL_BAKERY,
    ACH_EARNINGS_10000,
}
