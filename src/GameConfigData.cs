using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// Shape of the game config XML (Resources Pacman/GameConfig), with root element "GameConfig":
/// the settings, then Floors/Floor, each with Stages/Stage holding optional Conditions/Condition
/// and Fruits/Fruit. Times are in seconds. A stage without Conditions has a null
/// ConditionContainer; one without Fruits has an empty FruitContainer.
/// </summary>
[XmlRoot("GameConfig")]
public class GameConfigData
{
    [XmlElement("Version")]
    public int Version;

    [XmlElement("LifeRecoveryTime")]
    public int LifeRecoveryTime;

    [XmlElement("DelayGetHeartByAds")]
    public int DelayGetHeartByAds;

    [XmlElement("DelayGetLollipopByAds")]
    public int DelayGetLollipopByAds;

    [XmlElement("AmountLollipopViewAds")]
    public int AmountLollipopViewAds;

    [XmlElement("AnimationDelay")]
    public float AnimationDelay;

    [XmlElement("AppStoreUrl")]
    public string AppStoreUrl;

    [XmlElement("GooglePlayUrl")]
    public string GooglePlayUrl;

    [XmlArray("Floors"), XmlArrayItem("Floor")]
    public FloorContainer[] FloorContainer;

    public int GetVersionNum()
    {
        return Version;
    }

    /// <summary>
    /// The stage with that Level on any floor, or null.
    /// </summary>
    public StageContainer GetStage(int level)
    {
        foreach (FloorContainer floor in FloorContainer)
        {
            foreach (StageContainer stage in floor.StageContainer)
            {
                if (stage.Level == level)
                    return stage;
            }
        }
        return null;
    }
}

public class FloorContainer
{
    [XmlAttribute("FloorNumber")]
    public int FloorNumber;

    [XmlAttribute("NumberOfRequiredFruits")]
    public int NumberOfRequiredFruits;

    [XmlArray("Stages"), XmlArrayItem("Stage")]
    public StageContainer[] StageContainer;
}

public class StageContainer
{
    [XmlAttribute("Level")]
    public int Level;

    [XmlAttribute("XMLFile")]
    public string XMLFile;

    [XmlAttribute("MaxFruit")]
    public int MaxFruit;

    /// <summary>
    /// Anchored position of the stage's dish on its floor page.
    /// </summary>
    [XmlAttribute("X")]
    public float X;

    [XmlAttribute("Y")]
    public float Y;

    [XmlArray("Conditions"), XmlArrayItem("Condition")]
    public MissionConditionContainer[] ConditionContainer;

    /// <summary>
    /// Kept empty, not null, when the stage lists no fruit.
    /// </summary>
    [XmlArray("Fruits"), XmlArrayItem("Fruit")]
    public FloorFruitContainer[] FruitContainer = new FloorFruitContainer[0];

    public Vector2 GetPosition()
    {
        return new Vector2(X, Y);
    }
}

public class MissionConditionContainer
{
    /// <summary>
    /// A MissionConditionType name or number, e.g. "Ghost" or "4".
    /// </summary>
    [XmlAttribute("Type")]
    public string Type;

    [XmlAttribute("Amount")]
    public int Amount;

    public MissionConditionType GetMissionType()
    {
        return (MissionConditionType)System.Enum.Parse(typeof(MissionConditionType), Type, true);
    }
}

public class FloorFruitContainer
{
    [XmlAttribute("ID")]
    public int ID;

    /// <summary>
    /// Local position of the fruit icon on its stage's dish.
    /// </summary>
    [XmlAttribute("X")]
    public float X;

    [XmlAttribute("Y")]
    public float Y;

    public Vector2 GetPosition()
    {
        return new Vector2(X, Y);
    }
}
