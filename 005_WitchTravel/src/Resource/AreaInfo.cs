/*
 * Builds the list of areas for one stage: a stage CSV names one map file per line, each map XML is
 * parsed into an AreaData holding size, settings, a background tile grid, wall rectangles and
 * placed objects, and the finished list is published through the static Instance. One of the two
 * loaders must run before Instance is read. Each call replaces Instance only after every area has
 * parsed, so a file that fails to parse leaves the previous list in place. Map nodes and
 * attributes are mostly read by position, so map files must keep the expected node order.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using WitchTravel.GUI;

using Sprite = WitchTravel.GUI.Sprite;


namespace WitchTravel.Resource
{
    /// <summary>
    /// ゲーム内のエリアのデータ郡を扱うインスタンス
    /// </summary>
    public sealed class AreaInfo
    {
        /// <summary>
        /// ゲーム内のエリアのデータの格納場所
        /// </summary>
        /// <value>ゲーム内のエリアのデータ</value>
        public static AreaInfo Instance { get; internal set; }


        /// <summary>
        /// 外部ファイルからゲーム内のエリアのデータの読み込みし
        /// ゲーム内のエリアのデータ格納できるようにインスタンスを作成する
        /// </summary>
        public static void LoadInstance(int num)
        {
            // The stage list and the map files it names are looked up in this same folder.
            var folder = "ステージデータ";

            // For num 2 this opens the embedded stage2.csv; the map files it lists are also opened
            // as embedded resources.
            using (var fs = ResourceLoader.CreateEmbedResourceLoader(folder,"stage" + num + ".csv"))
            using (var sr = ResourceLoader.CreateDataReader(fs))
            {
                AreaInfo instance = new AreaInfo();
                var list = new List<AreaData>();

                // Reads until Peek reports no further character; each line yields one area in file
                // order, so a line's position becomes that area's index in Array.
                while (sr.Peek() > 0)
                {
                    var strs = sr.ReadLine().Split(',');
                    // Only the second column is used: a line such as a,area1 loads area1.tmx. The
                    // stream is handed to AreaData, which disposes it.
                    list.Add(new AreaData(ResourceLoader.CreateEmbedResourceLoader(folder, strs[1] + ".tmx")));
                }

                // Both properties are filled before Instance is assigned, so readers of Instance
                // never see a half-built object.
                instance.Array = new ReadOnlyCollection<AreaData>(list);
                instance.AreaCount = list.Count;
                AreaInfo.Instance = instance;
            }
        }


        /// <summary>
        /// Works like LoadInstance, but reads customN.csv and every map file it names from outside
        /// the embedded resources.
        /// </summary>
        public static void LoadCustomInstance(int num)
        {
            var folder = "ステージデータ";

            using (var fs = ResourceLoader.CreateOutSideResourceLoader(folder, "custom" + num + ".csv"))
            using (var sr = ResourceLoader.CreateDataReader(fs))
            {
                AreaInfo instance = new AreaInfo();
                var list = new List<AreaData>();

                while (sr.Peek() > 0)
                {
                    var strs = sr.ReadLine().Split(',');
                    list.Add(new AreaData(ResourceLoader.CreateOutSideResourceLoader(folder, strs[1] + ".tmx")));
                }

                instance.Array = new ReadOnlyCollection<AreaData>(list);
                instance.AreaCount = list.Count;
                AreaInfo.Instance = instance;
            }
        }


        /// <summary>
        /// ゲーム内にあるエリアの個数
        /// </summary>
        /// <value>ゲーム内にあるエリアの個数</value>
        public int AreaCount { get; internal set; }


        /// <summary>
        /// ゲーム内にあるエリアのデータの要素
        /// </summary>
        /// <value>ゲーム内にあるエリアのデータの要素</value>
        public ReadOnlyCollection<AreaData> Array { get; internal set; }



        /// <summary>
        /// Private, so instances come only from the two loaders.
        /// </summary>
        AreaInfo() { }


        /// <summary>
        /// ゲーム内のエリアのデータを所持したクラス
        /// /// </summary>
        /// <value>ゲーム内のエリアのデータを所持したクラスのデータ</value>
        public sealed class AreaData
        {
            /// <summary>
            /// One list per object kind, filled by MapObjectInit in the order the objects appear in
            /// the map file.
            /// </summary>
            public List<EnemyObject> Enemy = new List<EnemyObject>();
            public List<ItemObject> Item = new List<ItemObject>();
            public List<TrapObject> Trap = new List<TrapObject>();
            public List<DoorObject> Door = new List<DoorObject>();
            public List<GoalObject> Goal = new List<GoalObject>();


            /// <summary>
            /// Takes ownership of stream and disposes it when parsing ends, even if parsing throws.
            /// </summary>
            internal AreaData(Stream stream)
            {
                using (stream)
                {
                    var xml = new XmlDocument();
                    // With no resolver, Load does not fetch external resources the document refers
                    // to.
                    xml.XmlResolver = null;
                    xml.Load(stream);
                    XmlNode rootNode = xml["map"];

                    // Order matters: AreaPropertyInit sets Width and Height, which BackDataInit
                    // uses to size its grid and which the PlayerStartX and PlayerStartY setters
                    // use as clamp limits during MapObjectInit.
                    AreaPropertyInit(rootNode);
                    BackDataInit(rootNode);
                    WallDataInit(rootNode);
                    MapObjectInit(rootNode);
                }
            }


            void AreaPropertyInit(XmlNode root)
            {
                XmlAttributeCollection attributes = root.Attributes;

                // The first map-chip image, index 47, gives the tile size in pixels that turns
                // tile counts into area size.
                BitmapResource resource = BitmapResource.Array[BitmapResource.MapChip.GetNumber(0)];
                // The third and fourth root attributes are taken as tile counts; the Width and
                // Height setters throw XmlException for values below 20.
                Width = int.Parse(attributes[2].InnerText);
                Height = int.Parse(attributes[3].InnerText);
                // For example, 30 tiles with a 32-pixel-wide tile image gives an AreaWidth of 960.
                AreaWidth = Width * resource.ShowWidth;
                AreaHeight = Height * resource.ShowHeight;

                // The first child's children are read by position, each holding its value in its
                // second attribute: BGM number, then boss flag, then light flag. bool.Parse
                // accepts true or false in any letter case and throws on anything else.
                XmlNodeList nodes = root.ChildNodes[0].ChildNodes;
                UseBGMNumber = int.Parse(nodes[0].Attributes[1].InnerText);
                IsBossArea = bool.Parse(nodes[1].Attributes[1].InnerText);
                IsLightArea = bool.Parse(nodes[2].Attributes[1].InnerText);

                XmlAttribute attr = root.ChildNodes[1].Attributes[1];
                // The value is expected to look like mapChip3; removing the prefix leaves 3, which
                // the setter then clamps to 0 through 5.
                UseMapChipNumber = int.Parse(attr.InnerText.Replace("mapChip", null));
            }


            void BackDataInit(XmlNode root)
            {

                // The third child's first child holds the whole background grid as one
                // comma-separated list.
                string csv = root.ChildNodes[2].FirstChild.InnerText;
                string[] strs = csv.Split(',');
                // Indexed as [x, y]; the inner loop runs over x, so the list is consumed row by
                // row.
                int[,] number = new int[Width, Height];
                int strCount = 0;

                for (int y = 0; y < number.GetLength(1); y++)
                {
                    for (int x = 0; x < number.GetLength(0); x++)
                    {
                        // Stored values are one less than in the file, so 0 becomes -1 and 1
                        // becomes 0. With Width 20, strs[21] lands in number[1, 1]. A list shorter
                        // than Width times Height throws IndexOutOfRangeException.
                        number[x, y] = int.Parse(strs[strCount]) - 1; //タイルレイヤーの0番目
                        strCount++;
                    }
                }

                BackData = number;
            }


            void WallDataInit(XmlNode root)
            {
                // The fourth child holds one node per wall, each with x, y, width and height
                // attributes; its child count fixes the array length.
                XmlNodeList nodes = root.ChildNodes[3].ChildNodes;
                Wall = new WallObject[nodes.Count];
                for (int wallCount = 0; wallCount < Wall.Length; wallCount++)
                {
                    XmlAttributeCollection attr = nodes[wallCount].Attributes;
                    Wall[wallCount] = new WallObject();
                    Wall[wallCount].X = int.Parse(attr["x"].InnerText);
                    Wall[wallCount].Y = int.Parse(attr["y"].InnerText);
                    Wall[wallCount].Width = int.Parse(attr["width"].InnerText);
                    Wall[wallCount].Height = int.Parse(attr["height"].InnerText);
                }
            }


            void MapObjectInit(XmlNode root)
            {
                // The fifth child holds the placed objects; each needs x, y and name attributes,
                // and a missing one throws.
                XmlNodeList nodes = root.ChildNodes[4].ChildNodes;

                for (int objectCount = 0; objectCount < nodes.Count; objectCount++)
                {
                    int x = int.Parse(nodes[objectCount].Attributes["x"].InnerText);
                    int y = int.Parse(nodes[objectCount].Attributes["y"].InnerText);
                    string name = nodes[objectCount].Attributes["name"].InnerText;

                    if (name != null)
                    {
                        // Names are matched exactly and any other name is skipped. If several
                        // player objects exist, the last one read sets the start position.
                        switch (name)
                        {
                            case "player":
                                PlayerStartX = x;
                                PlayerStartY = y;
                                break;


                            case "door":
                                Door.Add(new DoorObject());
                                Door[Door.Count - 1].X = x;
                                Door[Door.Count - 1].Y = y;
                                // NextArea comes from the value attribute on the object node's
                                // first child's first child.
                                Door[Door.Count - 1].NextArea = int.Parse(nodes[objectCount].FirstChild.FirstChild.Attributes["value"].InnerText);
                                break;

                            case "goal":
                                Goal.Add(new GoalObject());
                                Goal[Goal.Count - 1].X = x;
                                Goal[Goal.Count - 1].Y = y;
                                break;

                            case "item":
                                Item.Add(new ItemObject());
                                Item[Item.Count - 1].X = x;
                                Item[Item.Count - 1].Y = y;
                                // Items take their ID from the type attribute and carry no
                                // direction.
                                Item[Item.Count - 1].ID = int.Parse(nodes[objectCount].Attributes["type"].InnerText);
                                break;

                            case "enemy":
                                Enemy.Add(new EnemyObject());
                                Enemy[Enemy.Count - 1].X = x;
                                Enemy[Enemy.Count - 1].Y = y;
                                Enemy[Enemy.Count - 1].ID = int.Parse(nodes[objectCount].Attributes["type"].InnerText);
                                // Enemies and traps read their direction from the same nested
                                // value attribute that doors use.
                                Enemy[Enemy.Count - 1].Direction = this.GetDirection(nodes[objectCount].FirstChild.FirstChild.Attributes["value"].InnerText);
                                break;

                            case "trap":
                                Trap.Add(new TrapObject());
                                Trap[Trap.Count - 1].X = x;
                                Trap[Trap.Count - 1].Y = y;
                                Trap[Trap.Count - 1].ID = int.Parse(nodes[objectCount].Attributes["type"].InnerText);
                                Trap[Trap.Count - 1].Direction = this.GetDirection(nodes[objectCount].FirstChild.FirstChild.Attributes["value"].InnerText);
                                break;

                        }

                    }
                }
            }


            /// <summary>
            /// Matching is case-sensitive, so Left throws XmlException just like any unknown word.
            /// </summary>
            Sprite.SpriteDirection GetDirection(string value)
            {
                if (value == "left")
                {
                    return Sprite.SpriteDirection.Left;
                }

                if (value == "right")
                {
                    return Sprite.SpriteDirection.Right;
                }

                throw new XmlException(value + "は無効な値です");
            }


            /// <summary>
            /// エリアの番号
            /// </summary>
            /// <value>エリアの番号</value>
            public int AreaNumber { get; internal set; }


            /// <summary>
            /// エリアが使用するマップチップの総数
            /// </summary>
            /// <value>エリアが使用するマップチップの総数</value>
            public int UseMapChipNumber
            {
                get { return useMapChipNumber; }
                internal set
                {
                    // Out-of-range values are clamped, not rejected: -2 becomes 0 and 9 becomes 5.
                    if (value < 0)
                    {
                        value = 0;
                    }
                    else if (value > 5)
                    {
                        value = 5;
                    }
                    useMapChipNumber = value;
                }
            }
            int useMapChipNumber;


            /// <summary>
            /// エリアが使用するBGMの総数
            /// </summary>
            /// <value>エリアが使用するBGMの総数</value>
            public int UseBGMNumber
            {
                get { return useBGMNumber; }
                internal set
                {
                    // Clamped to 0 through 10, so a value of 12 is stored as 10.
                    if (value < 0)
                    {
                        value = 0;
                    }
                    else if (value > 10)
                    {
                        value = 10;
                    }

                    useBGMNumber = value;
                }
            }
            int useBGMNumber;


            /// <summary>
            /// エリアが Boss エリアかどうか
            /// </summary>
            /// <value>エリアが Boss エリアかどうかの具合</value>
            public bool IsBossArea { get; internal set; }


            /// <summary>
            /// エリアが 明るい エリアかどうか
            /// </summary>
            /// <value>エリアが 明るい エリアかどうかの具合</value>
            public bool IsLightArea { get; internal set; }


            /// <summary>
            /// エリア内においてのプレイヤーの初期位置のX座標
            /// </summary>
            /// <value>エリア内においてのプレイヤーの初期位置のX座標</value>
            public int PlayerStartX
            {
                get { return playerStartX; }
                internal set
                {
                    // The upper limit is Width times 20, with Width read at the moment of the set;
                    // for Width 30, an x of 700 is stored as 600.
                    int max = Width * 20;
                    if (value < 0)
                    {
                        value = 0;
                    }
                    else if (value > max)
                    {
                        value = max;
                    }
                    playerStartX = value;
                }
            }
            int playerStartX;


            /// <summary>
            /// エリア内においてのプレイヤーの初期位置のY座標
            /// </summary>
            /// <value>エリア内においてのプレイヤーの初期位置のY座標</value>
            public int PlayerStartY
            {
                get { return playerStartY; }
                internal set
                {
                    // Same clamp, against Height times 20.
                    int max = Height * 20;
                    if (value < 0)
                    {
                        value = 0;
                    }
                    else if (value > max)
                    {
                        value = max;
                    }
                    playerStartY = value;
                }
            }
            int playerStartY;


            /// <summary>
            /// エリアのマップチップの横幅の枚数
            /// </summary>
            /// <value>エリアのマップチップの横幅の枚数</value>
            public int Width
            {
                get { return width; }
                // Any value below 20 throws XmlException, so a map under 20 tiles wide fails to
                // load.
                set
                {
                    const int length = 20;
                    if (value < length)
                    {
                        throw new XmlException("エリアの横幅が" + length + "未満です");
                    }
                    width = value;
                }
            }
            int width;


            /// <summary>
            /// エリアのマップチップの縦幅の枚数
            /// </summary>
            /// <value>エリアのマップチップの縦幅の枚数</value>
            public int Height
            {
                get { return height; }
                // Same lower bound of 20 as Width.
                set
                {
                    const int length = 20;
                    if (value < length)
                    {
                        throw new XmlException("エリアの縦幅が" + length + "未満です");
                    }
                    height = value;
                }
            }
            int height;


            /// <summary>
            /// エリアの横幅
            /// </summary>
            /// <value>エリアの横幅</value>
            public int AreaWidth { get; private set; }


            /// <summary>
            /// エリアの横縦
            /// </summary>
            /// <value>エリアの横縦</value>
            public int AreaHeight { get; private set; }


            /// <summary>
            /// 背景の描画に使用する数値
            /// </summary>
            /// <value>背景の描画に使用する数値</value>
            public int[,] BackData { get; private set; }


            /// <summary>
            /// エリア内にある壁の要素を格納する配列
            /// </summary>
            /// <value>エリア内にある壁の格納する配列</value>
            public WallObject[] Wall { get; internal set; }
        }


        /// <summary>
        /// AreaData クラスの配置物の基底クラス
        /// </summary>
        public abstract class AreaObject
        {
            /// <summary>
            /// 配置物の X 座標
            /// </summary>
            /// <value>配置物の X 座標</value>
            public int X { get; internal set; }


            /// <summary>
            /// 配置物の Y 座標
            /// </summary>
            /// <value>配置物の Y 座標</value>
            public int Y { get; internal set; }


            /// <summary>
            /// Internal, so only this assembly can create placed objects.
            /// </summary>
            internal AreaObject() { }
        }


        /// <summary>
        /// AreaData クラスの壁の要素クラス
        /// </summary>
        public sealed class WallObject : AreaObject
        {
            /// <summary>
            /// 壁の横幅
            /// /// </summary>
            /// <value>壁の横幅</value>
            public int Width { get; internal set; }


            /// <summary>
            /// 壁の縦幅
            /// </summary>
            /// <value>壁の縦幅</value>
            public int Height { get; internal set; }


            internal WallObject() { }
        }


        /// <summary>
        /// AreaData クラスの敵キャラクターの要素クラス
        /// </summary>
        public sealed class EnemyObject : AreaObject
        {
            /// <summary>
            /// Starts facing right; MapObjectInit then overwrites it from the map file.
            /// </summary>
            internal EnemyObject() { this.Direction = GUI.Sprite.SpriteDirection.Right; }


            /// <summary>
            /// 敵キャラクターの番号
            /// </summary>
            /// <value>敵キャラクターの番号</value>
            public int ID { get; internal set; }


            /// <summary>
            /// 敵キャラクターの向い
            /// </summary>
            /// <value>敵キャラクターの向い</value>
            public Sprite.SpriteDirection Direction { get; internal set; }
        }


        /// <summary>
        /// AreaData クラスのアイテムの要素クラス
        /// </summary>
        public sealed class ItemObject : AreaObject
        {
            /// <summary>
            /// アイテムの番号
            /// </summary>
            /// <value>アイテムの番号</value>
            public int ID { get; internal set; }


            internal ItemObject() { }
        }


        /// <summary>
        /// AreaData クラスのトラップの要素クラス
        /// </summary>
        public sealed class TrapObject : AreaObject
        {
            /// <summary>
            /// Same default direction as EnemyObject.
            /// </summary>
            internal TrapObject() { this.Direction = GUI.Sprite.SpriteDirection.Right; }


            /// <summary>
            /// トラップの番号
            /// </summary>
            /// <value>トラップの番号</value>
            public int ID { get; internal set; }


            /// <summary>
            /// トラップの向い
            /// </summary>
            /// <value>トラップの向い</value>
            public Sprite.SpriteDirection Direction { get; internal set; }
        }


        /// <summary>
        /// AreaData クラスの扉の要素クラス
        /// </summary>
        public sealed class DoorObject : AreaObject
        {
            /// <summary>
            /// 扉の先のエリア数
            /// </summary>
            /// <value>扉の先のエリア数</value>
            public int NextArea { get; internal set; }


            internal DoorObject() { }
        }


        /// <summary>
        /// AreaData クラスのゴールの要素クラス
        /// </summary>
        public sealed class GoalObject : AreaObject
        {
            internal GoalObject() { }
        }

    }
}
