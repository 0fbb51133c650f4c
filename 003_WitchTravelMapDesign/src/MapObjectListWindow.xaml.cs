/*
 * Lists traps, items and enemies from static data arrays. When an entry is selected, the window
 * shows its text, its image and the image's display size. Main opens the window as a modal dialog.
 * The constructor calls InitializeComponent before Init because Init uses the named controls. Each
 * list is filled in array order, so a selected list index is also the index into that data array,
 * which the handlers rely on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WitchTravel.Resource;

namespace WitchTravel.MapDesign {
  /// <summary>
  /// マップ上の設定物一覧を表示するウィンドウ
  /// </summary>
  sealed partial class MapObjectListWindow : Window {
    [STAThread]
    static void Main() {
      Window window = new MapObjectListWindow();
      window.ShowDialog();
    }

    internal MapObjectListWindow() {
      InitializeComponent();
      Init();
    }
    
    /// <summary>
    /// ウィンドウを初期化する
    /// </summary>
    /// <remarks>
    /// コンストラクタから呼ばれる。
    /// 一部のメソッドはInitialize*の命名規則にしたがうが、
    /// それだけでは意味がわかりにくいと判断し、もうすこし
    /// 具体的にした。
    /// </remarks>
    void Init() {
      // 選択されているアイテムによって表示する画像を再設定する
      TrapList.SelectionChanged += (sender, e) => {
        var index = TrapList.SelectedIndex;
        ShowImage(TrapData.Array[index].Effect, index, BitmapResource.Trap);
      };
      EnemyList.SelectionChanged += (sender, e) => {
        var index = EnemyList.SelectedIndex;
        ShowImage(EnemyData.Array[index].Message, index, BitmapResource.Enemy);
      };
      ItemList.SelectionChanged += (sender, e) => {
        var index = ItemList.SelectedIndex;
        ShowImage(ItemData.Array[index].Effect, index, BitmapResource.Item);
      };
      
      for (var i = 0; i < TrapData.Array.Count; i++) {
        // Each entry is the index, a full-width space, then the name.
        TrapList.Items.Add(i + "　" + TrapData.Array[i].Name);
      }
      for (var i = 0; i < ItemData.Array.Count; i++) {
        ItemList.Items.Add(i + "　" + ItemData.Array[i].Name);
      }
      for (var i = 0; i < EnemyData.Array.Count; i++) {
        // 敵キャラは番号を2桁で揃えて表示する
        EnemyList.Items.Add(i < 10 ? "0" + i + "　" + EnemyData.Array[i].Name : i + "　" + EnemyData.Array[i].Name);
      }
    }

    /// <summary>
    /// 指定した情報を使って画像、テキストを更新する
    /// </summary>
    /// <param name="message">更新するテキストの内容。</param>
    /// <param name="index">リストアイテムの番号。</param>
    /// <param name="range">画像リソースを指定する値。</param>
    void ShowImage(string message, int index, Range range) {
      // Range.GetNumber turns the list index into an index in BitmapResource.Array for this
      // category.
      var bitmapResource = BitmapResource.Array[range.GetNumber(index)];
      Message.Text = message;
      // Setting this property makes the viewer redraw with the new image.
      ImageViewer.BitmapResource = bitmapResource;
      ImageWidth .Text = bitmapResource.ShowWidth .ToString();
      ImageHeight.Text = bitmapResource.ShowHeight.ToString();
    }
  }
}
