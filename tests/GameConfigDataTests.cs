/*
 * Deserializes a fixed two-floor config string with XmlSerializer and checks how stage conditions
 * and fruit come back. Load builds a fresh GameConfigData on each call, and the test finds stages
 * by level through GetStage.
 */
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace Tests
{
    public class GameConfigDataTests
    {
        /// <summary>
        /// Stage 1 gives one condition type as a name and one as the number "2". Stage 11 is
        /// self-closing, so it has neither a Conditions nor a Fruits section.
        /// </summary>
        private const string Xml =
            "<GameConfig><Version>3</Version><LifeRecoveryTime>1800</LifeRecoveryTime><Floors>" +
            "<Floor FloorNumber=\"1\" NumberOfRequiredFruits=\"0\"><Stages>" +
            "<Stage Level=\"1\" XMLFile=\"Map_1.xml\" MaxFruit=\"2\" X=\"-180\" Y=\"320\">" +
            "<Conditions><Condition Type=\"Ghost\" Amount=\"2\" /><Condition Type=\"2\" Amount=\"5\" /></Conditions>" +
            "<Fruits><Fruit ID=\"0\" X=\"-30\" Y=\"40\" /></Fruits></Stage>" +
            "</Stages></Floor>" +
            "<Floor FloorNumber=\"2\" NumberOfRequiredFruits=\"10\"><Stages>" +
            "<Stage Level=\"11\" XMLFile=\"Map_11.xml\" MaxFruit=\"0\" X=\"0\" Y=\"0\" />" +
            "</Stages></Floor>" +
            "</Floors></GameConfig>";

        private static GameConfigData Load()
        {
            return (GameConfigData)new XmlSerializer(typeof(GameConfigData)).Deserialize(new StringReader(Xml));
        }

        /// <summary>A condition's type is read by name or number; a stage without sections has null conditions and no fruit.</summary>
        [Fact]
        public void StagesReadTheirConditionsAndMissingSectionsGiveNullConditionsAndNoFruit()
        {
            GameConfigData config = Load();
            MissionConditionContainer[] conditions = config.GetStage(1).ConditionContainer;

            // The numeric type "2" is expected to read back as Cookie, next to the named Ghost.
            Assert.Equal(new[] { MissionConditionType.Ghost, MissionConditionType.Cookie },
                new[] { conditions[0].GetMissionType(), conditions[1].GetMissionType() });
            // A missing Conditions section leaves null, while a missing Fruits section gives an
            // empty collection.
            Assert.Null(config.GetStage(11).ConditionContainer);
            Assert.Empty(config.GetStage(11).FruitContainer);
        }
    }
}
