// Stand-in for the game's clock and quota: the day's time runs while the ship is landed on a moon
// with a day clock; the ship leaves on its own at the leave time.
using System.Runtime.CompilerServices;
using Unity.Netcode;
using UnityEngine;

public class QuotaSettings
{
    public int startingQuota = 130;
    public int baseIncrease = 100;
    public int deadlineDaysAmount = 3;
}

public class TimeOfDay : NetworkBehaviour
{
    public static TimeOfDay Instance { get; private set; }

    public QuotaSettings quotaVariables = new QuotaSettings();
    public int profitQuota;
    public int quotaFulfilled;
    public int timesFulfilledQuota;
    public int daysUntilDeadline;
    public float companyBuyingRate = 0.3f;

    public SelectableLevel currentLevel;
    public LevelWeatherType currentLevelWeather = LevelWeatherType.None;
    public float lengthOfHours = 60f;
    public int numberOfHours = 18;
    public float totalTime;
    public float currentDayTime;
    public float normalizedTimeOfDay;
    public float globalTimeSpeedMultiplier = 1f;
    public float shipLeaveAutomaticallyTime = 0.996f;
    public bool currentDayTimeStarted;

    private void Awake()
    {
        Instance = this;
        totalTime = lengthOfHours * numberOfHours;
        ResetQuota();
    }

    private void OnDestroy() { if (Instance == this) Instance = null; }

    private void Update()
    {
        var sor = StartOfRound.Instance;
        if (!currentDayTimeStarted || sor == null || !sor.shipHasLanded || sor.shipIsLeaving) return;
        float speed = globalTimeSpeedMultiplier * Mathf.Max(0.01f, currentLevel.DaySpeedMultiplier);
        SetTime((currentDayTime + Time.deltaTime * speed) / totalTime);
        if (normalizedTimeOfDay >= shipLeaveAutomaticallyTime) sor.ShipLeave();
    }

    internal void SetTime(float normalized)
    {
        normalizedTimeOfDay = Mathf.Clamp01(normalized);
        currentDayTime = normalizedTimeOfDay * totalTime;
    }

    internal void StartDay(SelectableLevel level)
    {
        currentLevel = level;
        currentDayTimeStarted = level.planetHasTime;
    }

    internal void ResetClock()
    {
        currentDayTimeStarted = false;
        SetTime(0f);
    }

    internal void ResetQuota()
    {
        profitQuota = quotaVariables.startingQuota;
        quotaFulfilled = 0;
        timesFulfilledQuota = 0;
        daysUntilDeadline = quotaVariables.deadlineDaysAmount;
    }

    // Quota met on the deadline: the next quota grows with every quota already met.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetNewProfitQuota()
    {
        timesFulfilledQuota++;
        profitQuota += Mathf.RoundToInt(quotaVariables.baseIncrease * (1f + timesFulfilledQuota * timesFulfilledQuota / 16f));
        quotaFulfilled = 0;
        daysUntilDeadline = quotaVariables.deadlineDaysAmount;
    }

    // The company pays more for scrap as the deadline nears, in full on the deadline day.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetBuyingRateForDay()
    {
        int total = Mathf.Max(1, quotaVariables.deadlineDaysAmount);
        companyBuyingRate = daysUntilDeadline <= 0 ? 1f : 0.3f + 0.7f * (total - daysUntilDeadline) / total;
    }
}
