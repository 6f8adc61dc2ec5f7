/*
 * Holds a level's id together with its passenger target and time limit.
 */
using UnityEngine;

public struct LevelInfoData
{
    public LevelId levelId;
    public int passengerTarget;
    public int timeLimit;
}
