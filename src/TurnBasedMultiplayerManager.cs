/*
 * Holds data for a turn-based match: MatchData records the game type, a player count fixed at 2
 * and a list of MatchTurn entries (player identifier and score string). ToBytes turns MatchData
 * into a byte array with BinaryFormatter, and TurnBasedMultiplayerManager is a singleton that
 * declares no members.
 */
using UnityEngine;
using Prime31;

[System.Serializable]
public class MatchTurn {
    public string playerIdentifier;
    public string score;

    public MatchTurn( string id, string s ) {
        playerIdentifier = id;
        score = s;
    }
}


[System.Serializable]
public class MatchData {
    public GameType gameType;
    public int playerCount;
    public System.Collections.Generic.List<MatchTurn> turns;

    public MatchData( GameType gt ) {
        gameType = gt;
        playerCount = 2;
        turns = new System.Collections.Generic.List<MatchTurn>();
    }

    // this is starting to get into the bare minimums of Serialization...will probably hit limits with string of huge length
    public byte[] ToBytes() {
        // Both classes carry [System.Serializable], which BinaryFormatter requires for each object
        // it writes. The 256-byte capacity is only a starting size, and the stream grows as
        // needed.
        System.IO.MemoryStream ms = new System.IO.MemoryStream( 256 );
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        binaryFormatter.Serialize( ms, this );

        return ms.ToArray();
    }
}



public class TurnBasedMultiplayerManager : SingletonScript<TurnBasedMultiplayerManager> {
}
