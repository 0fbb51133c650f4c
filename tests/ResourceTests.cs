/*
 * Tests for the game's resource loaders. The first test checks counts and sample entries against
 * the shipped data, so it must change whenever that data changes. The second test builds small map
 * documents in memory and checks which ones the area parser accepts or rejects.
 */
using System.IO;
using System.Text;
using System.Xml;
using WitchTravel.Resource;
using Xunit;

namespace WitchTravel.Resource.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void LoadersReadTheShippedData()
        {
            // These counts and names come from the shipped data files, not from code, so editing
            // those files means updating these numbers.
            Assert.Equal(66, BitmapResource.Array.Count);
            Assert.Equal(new[] { 60, 60 }, new[] { BitmapResource.Array[BitmapResource.Explosion].ShowWidth, BitmapResource.Array[BitmapResource.Explosion].ShowHeight });
            Assert.Equal("外部リソース/画像/player.png", BitmapResource.Array[BitmapResource.Player].GetPath());
            Assert.Equal(26, EnemyData.Array.Count);
            Assert.Equal("オトナ・ブラスター", EnemyData.Array[EnemyData.BossDemon].Name);
            Assert.Equal(7, ItemData.Array.Count);
            Assert.Equal("ハート", ItemData.Array[ItemData.Heal].Name);
            Assert.Equal(9, TrapData.Array.Count);
            Assert.Equal("照明スイッチ", TrapData.Array[TrapData.LightSwitch].Name);
            Assert.Equal(36, StageData.Array.Count);
            Assert.Equal("ステージ1-1", StageData.Array[0].Name);
            Assert.Equal(10, StageData.CustomArray.Count);

            // The area data is loaded here, before AreaInfo.Instance is read on the next line.
            AreaInfo.LoadInstance(0);
            var area = AreaInfo.Instance.Array[0];
            Assert.Equal(new[] { 600, 400 }, new[] { area.AreaWidth, area.AreaHeight });
            Assert.Equal(1, area.Door[0].NextArea);
            Assert.Equal(BGMPlayer.Plain, area.UseBGMNumber);
        }

        /// <summary>
        /// Builds a map that is width tiles wide and 20 tiles tall, with all tiles set to 0 and one
        /// enemy whose direction property is passed in. It parses the map from a UTF-8 memory
        /// stream, so the test needs no files.
        /// </summary>
        static AreaInfo.AreaData Map(int width, string direction)
        {
            // Makes one "0" for each cell, separated by commas; a width of 20 gives 400 values for
            // the CSV layer.
            var tiles = string.Join(",", new string('0', width * 20).ToCharArray());
            var xml = $@"<map version=""1.0"" orientation=""orthogonal"" width=""{width}"" height=""20"">
<properties><property name=""music"" value=""4""/><property name=""boss"" value=""false""/><property name=""light"" value=""true""/></properties>
<tileset firstgid=""1"" name=""mapChip0""/><layer><data encoding=""csv"">{tiles}</data></layer><objectgroup/>
<objectgroup><object name=""enemy"" type=""0"" x=""0"" y=""0""><properties><property name=""direction"" value=""{direction}""/></properties></object></objectgroup></map>";
            return new AreaInfo.AreaData(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        [Fact]
        public void MapsMustBeWideEnoughAndFaceLeftOrRight()
        {
            Assert.Equal(GUI.Sprite.SpriteDirection.Left, Map(20, "left").Enemy[0].Direction);
            // One tile narrower than the accepted width of 20 is rejected with an XmlException.
            Assert.Throws<XmlException>(() => Map(19, "left"));
            // A direction of "Left" is rejected while "left" is accepted, so direction values are
            // case-sensitive.
            Assert.Throws<XmlException>(() => Map(20, "Left"));
        }
    }
}
