// Stand-in for the Supersonic (ironSource) rewarded-video SDK: plain, printing each call. Init succeeds
// and a video is available; a shown rewarded video fires opened, start, end, rewarded and closed, as a
// watched video does.
using System;

public class SupersonicError
{
}

public class SupersonicPlacement
{
}

public static class SupersonicEvents
{
    public static event Action onRewardedVideoInitSuccessEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;
    public static event Action onVideoStartEvent;
    public static event Action onVideoEndEvent;

    internal static void InitSuccess()
    {
        onRewardedVideoInitSuccessEvent?.Invoke();
        onVideoAvailabilityChangedEvent?.Invoke(true);
    }

    internal static void Watched()
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        onVideoStartEvent?.Invoke();
        onVideoEndEvent?.Invoke();
        onRewardedVideoAdRewardedEvent?.Invoke(new SupersonicPlacement());
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public class Supersonic
{
    public static Supersonic Agent { get; private set; } = new Supersonic();

    bool available;

    public void start()
    {
        Console.WriteLine("[Supersonic] start");
    }

    /// <summary>
    /// The key and user are ignored, and init completes with its events before this returns,
    /// whereas the real SDK reports init later and can fail.
    /// </summary>
    public void initRewardedVideo(string appKey, string userId)
    {
        Console.WriteLine("[Supersonic] initRewardedVideo " + appKey + " " + userId);
        available = true;
        SupersonicEvents.InitSuccess();
    }

    public bool isRewardedVideoAvailable()
    {
        return available;
    }

    public void showRewardedVideo()
    {
        Console.WriteLine("[Supersonic] showRewardedVideo");
        // Every event fires inside this call, before it returns, instead of arriving later from
        // the SDK.
        SupersonicEvents.Watched();
    }

    public void onPause()
    {
        Console.WriteLine("[Supersonic] onPause");
    }

    public void onResume()
    {
        Console.WriteLine("[Supersonic] onResume");
    }
}
