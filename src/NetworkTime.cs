/*
 * Estimates the offset between this device's clock and the server peer's, so both share one
 * network time. The client sends timed TIME_REQUEST packets one at a time, the server stamps each
 * with its own Time() and returns it, and the client records the round-trip ping. From the samples
 * whose ping is near the median, it averages serverTime - (sentTime + ping/2) into
 * usedClockDelta(F). It then sends CLOCK_SYNC so the server also marks sync complete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders sample vectors by z, the ping, rounded to whole milliseconds. Pings of 0.0123 and 0.0127
/// compare as 12 and 13, so pings within half a millisecond of each other can compare equal.
/// </summary>
public class PingSorter : IComparer<Vector3> {

    public int Compare( Vector3 x, Vector3 y ) {
        return Mathf.RoundToInt( x.z * 1000 ) - Mathf.RoundToInt( y.z * 1000 );
    }
}



public class NetworkTime : SingletonScript<NetworkTime> {

    /// <summary>
    /// Number of samples; with 9, the median sits at index 4 after sorting.
    /// </summary>
    public int clockSyncIterations = 9;
    /// <summary>
    /// Minimum seconds between one reply and the next request.
    /// </summary>
    public float waitTimePerIteration = 0.3f;

    private int sentTimesCount;
    public int recievedTimesCount;
    private float[] sentTimes;
    private float[] recievedTimes;
    private float[] pings;
    /// <summary>
    /// realtimeSinceStartup of the last reply, used to space the requests.
    /// </summary>
    private float recievedLastIteration;

    /// <summary>
    /// Offset in milliseconds and in seconds. Only the client's sync sets these, so the server
    /// keeps 0 and its Time() is its own clock.
    /// </summary>
    public static int usedClockDelta = 0;
    public static float usedClockDeltaF = 0f;

    private bool waitingOnTimeRequest;
    /// <summary>
    /// Static flag that MultiplayerManager.WaitForMatchConnect polls.
    /// </summary>
    public static bool clockSyncIsComplete = false;

    public static void SyncWithPeer() {
        SingletonScript<NetworkTime>.i.StartCoroutine( "SyncWithPeerHelper" );
    }

    public static void Reset() {
        SingletonScript<NetworkTime>.i.ResetLocal();
    }

    /// <summary>
    /// Clears samples, offset and completion so that a new sync starts from sample 0;
    /// SyncWithPeerHelper allocates fresh arrays.
    /// </summary>
    public void ResetLocal() {
        sentTimesCount = 0;
        recievedTimesCount = 0;
        sentTimes = null;
        recievedTimes = null;
        pings = null;
        recievedLastIteration = 0f;
        usedClockDelta = 0;
        usedClockDeltaF = 0f;
        waitingOnTimeRequest = false;
        clockSyncIsComplete = false;

    }

    /// <summary>
    /// Sends the next request only when none is outstanding and waitTimePerIteration has passed
    /// since the last reply. After the last send it waits until every reply has arrived.
    /// </summary>
    IEnumerator SyncWithPeerHelper() {
        sentTimes = new float[clockSyncIterations];
        recievedTimes = new float[clockSyncIterations];
        pings = new float[clockSyncIterations];


        while ( sentTimesCount < clockSyncIterations ) {
            if ( !waitingOnTimeRequest && UnityEngine.Time.realtimeSinceStartup - recievedLastIteration > waitTimePerIteration ) {

                sentTimes[sentTimesCount] = Time();

                // tell the master what time it is!
                ByteStream timeRequest = new ByteStream();
                timeRequest.Serialize( (int)PacketType.TIME_REQUEST );
                timeRequest.Serialize( sentTimesCount );
                timeRequest.Serialize( sentTimes[sentTimesCount] );
                MultiplayerManager.SendPacket( timeRequest.Bytes, true );

                sentTimesCount++;
                waitingOnTimeRequest = true;
            }

            yield return null;
        }

        while (recievedTimesCount < clockSyncIterations) {
            yield return null;
        }

        // sort results by ping
        List<Vector3> timeRequestResults = new List<Vector3>();
        for ( int i = 0; i < clockSyncIterations; i++ ) {
            timeRequestResults.Add( new Vector3( sentTimes[i], recievedTimes[i], pings[i] ) );
        }

        PingSorter sorter = new PingSorter();
        timeRequestResults.Sort( sorter );

        // remove outliers using extremely sophisticated technqiques
        float mean = 0f;
        for ( int i = 0; i < clockSyncIterations; i++ ) {
            mean += timeRequestResults[i].z;

        }
        mean /= clockSyncIterations;

        float stdDev = 0f;
        for ( int i = 0; i < clockSyncIterations; i++ ) {
            stdDev += (timeRequestResults[i].z - mean) * (timeRequestResults[i].z - mean);
        }
        stdDev /= clockSyncIterations;
        stdDev = Mathf.Sqrt( stdDev );

        // With 9 samples this is index 4, the middle ping.
        int medianIndex = Mathf.FloorToInt( clockSyncIterations * .5f );
        float median = timeRequestResults[medianIndex].z;

        List<Vector3> acceptedResults = new List<Vector3>();
        for ( int i = 0; i < clockSyncIterations; i++ ) {
            float diff = (timeRequestResults[i].z - median);
            if ( diff < 0 )
                diff = -diff;
            // Keeps only samples whose ping lies within one standard deviation of the median ping;
            // the median itself always stays, so the division below never divides by 0.
            if ( diff <= stdDev ) {
                acceptedResults.Add( timeRequestResults[i] );
                continue;
            }
        }

        float newClockDeltaF = 0f;
        // Example: a sample sent at 10.0 with ping 0.2 and server time 15.1 gives 15.1 - (10.0 +
        // 0.1) = 5.0 s of offset.
        for ( int i = 0; i < acceptedResults.Count; i++ ) {
            //delta = p2 - p1
            newClockDeltaF += ((acceptedResults[i].y) - ((acceptedResults[i].z * .5f) + acceptedResults[i].x));
        }
        newClockDeltaF /= acceptedResults.Count;

        usedClockDeltaF = newClockDeltaF;
        // An offset of 5.0004 s becomes 5000 ms here.
        usedClockDelta = Mathf.RoundToInt( newClockDeltaF * 1000f );

        clockSyncIsComplete = true;

        ByteStream packet = new ByteStream();
        packet.Serialize( (int)PacketType.CLOCK_SYNC );
        MultiplayerManager.SendPacket(packet.Bytes, true);

    }

    public void clockSyncComplete() {
        clockSyncIsComplete = true;
    }

    /// <summary>
    /// The server answers any request with the same index and its own Time(). The client treats the
    /// packet as a reply, ignoring indexes outside its sample arrays and any reply that arrives
    /// before SyncWithPeerHelper allocated them.
    /// </summary>
    public void recieveTimeRequest( ByteStream packet ) {
        int index = 0;
        float requestTime = 0f;

        packet.Deserialize( ref index );
        packet.Deserialize( ref requestTime );


        if ( SingletonScript<MultiplayerManager>.i.isServer ) {
            recievedTimesCount++;

            ByteStream timeReply = new ByteStream();
            timeReply.Serialize( (int)PacketType.TIME_REQUEST );
            timeReply.Serialize( index );
            timeReply.Serialize( Time() );
            MultiplayerManager.SendPacket( timeReply.Bytes, true );
            Debug.Log("Got and Sent NTTimeRequest: " + index + ", " + Time());
        } else {
            if ( sentTimes == null || recievedTimes == null || pings == null ||
                 index < 0 || index >= sentTimes.Length || index >= recievedTimes.Length || index >= pings.Length ) {
                Debug.Log("Ignoring NTTimeRequest with index " + index);
                return;
            }
            waitingOnTimeRequest = false;
            recievedLastIteration = UnityEngine.Time.realtimeSinceStartup;
            recievedTimesCount++;
            recievedTimes[index] = requestTime;
            // The round trip is measured on the local clock, since both Time() and sentTimes use
            // it.
            pings[index] = Time() - sentTimes[index];
            Debug.Log("GOT NTTimeRequest " + index + ", ping: " + Mathf.RoundToInt(pings[index] * 1000f));
        }
    }

    /// <summary>
    /// Whole-millisecond form of Time(), using the offset rounded to milliseconds.
    /// </summary>
    public static int TimeMS() {
        return (int)(UnityEngine.Time.realtimeSinceStartup * 1000) + usedClockDelta;
    }

    public static float Time() {
        return UnityEngine.Time.realtimeSinceStartup + usedClockDeltaF;
    }
}
