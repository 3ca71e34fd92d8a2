/// <summary>
/// One level's entry in LevelsData (the map's list of levels): its name (empty when the common
/// list leaves the level to the A/B lists), the energy it costs and the scores of its three stars.
/// thirdStartScore keeps the name its callers use.
/// </summary>
[System.Serializable]
public class LevelData
{
    public string levelName;
    public int energy;
    public int firstStarScore;
    public int secondStarScore;
    public int thirdStartScore;
}
