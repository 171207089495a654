/*
 * Serializable room layout: floors of placed entities with positions, rotations and names, plus
 * coins and crowns to collect. LoadLevel fetches a level file from streaming assets and parses it
 * into RoomData.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;

[System.Serializable]
public class PositionEntityTuple
{
    /// <summary>
    /// Short JSON names P, R and N when written with Newtonsoft.
    /// </summary>
    [JsonProperty("P")]
    public Vector2 Position;
    [JsonProperty("R")]
    public Quaternion Rotation;
    [JsonProperty("N")]
    public string Name;

    public PositionEntityTuple(Vector2 position, Quaternion rotation, string name)
    {
        Position = position;
        Rotation = rotation;
        Name = name;
    }
}

[System.Serializable]
public class ToCollect
{
    public Vector2 Position;
    public int Amount;
    public ToCollect(Vector2 position, int coins)
    {
        Position = position;
        Amount = coins;
    }
}

[System.Serializable]
public class RoomFloor
{
    public List<PositionEntityTuple> Entities;
	public List<ToCollect> CoinsToCollect;
	public List<ToCollect> CrownsToCollect;

	public RoomFloor(int size)
    {
        // size only reserves capacity; the list starts empty.
        Entities = new List<PositionEntityTuple>(size);
        CoinsToCollect = new List<ToCollect>();
		CrownsToCollect = new List<ToCollect>();
	}
}

[System.Serializable]
public class RoomData
{
    public List<RoomFloor> Floors;
    public RoomData(int floors)
    {
        Floors = new List<RoomFloor>(floors);
        // Creates the given number of empty floors.
        for (int i = 0; i < floors; i++)
        {
            Floors.Add(new RoomFloor(0));
        }
    }
    
    public static IObservable<RoomData> LoadLevel(string gymRoom)
    {
        // The path is streamingAssetsPath/Levels/<gymRoom>.room, and the fetched text is parsed as
        // the observable emits.
        var roomPath = System.IO.Path.Combine(Application.streamingAssetsPath, "Levels");
        roomPath = System.IO.Path.Combine(roomPath, gymRoom + ".room");
        return ObservableWWW.Get(roomPath).Select(roomJsonData => JsonUtility.FromJson<RoomData>(roomJsonData));
    }
}
