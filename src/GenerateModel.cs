using System.Collections.Generic;

public class GenerateModel
{
    public List<MapParentModel> MapParentModelLiust;
}

public class GetMapParentModel
{
    /// <summary>
    /// The preset map; the step from height 2 to 5 is too tall to climb, so its last cube teleports.
    /// </summary>
    public List<MapParentModel> GetMPM()
    {
        return new List<MapParentModel>
        {
            new MapParentModel(3, 1, EnumColorType.Red),
            new MapParentModel(2, 2, EnumColorType.Grean),
            new MapParentModel(3, 5, EnumColorType.Blue),
            new MapParentModel(2, 2, EnumColorType.Red),
        };
    }
}
