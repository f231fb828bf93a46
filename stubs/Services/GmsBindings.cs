// Stand-ins for the Google Play services Java binding types that src/Com/Google/Android/Gms names
// and nothing holds or calls: empty classes.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }
    public class PendingResult<R> { }
    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
