/*
 * Builds the on-screen state of the current area from its AreaInfo entry and draws it. The
 * constructor turns the area data into background tile sprites, goal and door sprites, wall
 * rectangles, enemies, items and traps, and moves the shared player to the area's start point.
 * Draw then renders all of it inside a clipped 400×400 viewport, shifted by ViewPointX/ViewPointY.
 * While LightTime is zero it hides the background, enemies, items, enemy shots and every trap
 * except light switches. Player shots, doors, goals and the player are drawn either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SharpDX;

using WitchTravel.GUI;
using WitchTravel.Resource;

namespace WitchTravel.Game {
// 画面表示の状態
internal sealed class AreaDisplay {
	/// <summary>
	/// Viewport placement in window pixels. ViewRight and ViewBottom both come to 25 + 400 = 425.
	/// </summary>
	internal const int ViewWidth = 400;
	internal const int ViewHeight = 400;
	internal const int ViewLeft = 25;
	internal const int ViewTop = 25;
	internal const int ViewRight = ViewLeft + ViewWidth;
	internal const int ViewBottom = ViewTop + ViewHeight;
	/// <summary>
	/// ViewCenterX/Y are half the view size, so they are in viewport coordinates. The center in
	/// window coordinates would be 225.
	/// </summary>
	internal const int ViewCenterX = 200;
	internal const int ViewCenterY = 200;
	/// <summary>
	/// Scroll offset added to the drawing origin in Draw. For example, ViewPointX = -100 gives an
	/// origin X of 25 - 100 = -75, which shifts the whole area left by 100 pixels.
	/// </summary>
	internal float ViewPointX;
	internal float ViewPointY;
	readonly Sprite[,] back;
	internal readonly Sprite[] Goals;
	internal readonly Sprite[] Doors;
	internal readonly RectangleF[] Walls;
	internal readonly Tuple<int, Sprite>[] Items;
	internal readonly TrapState[] Traps;
	internal readonly CharacterState Player;
	internal readonly List<CharacterState> Enemies;
	internal readonly List<ShotState> PlayerShot = new List<ShotState>();
	internal readonly List<ShotState> EnemyShot = new List<ShotState>();
	/// <summary>
	/// Light counter that Draw tests against zero. The setter clamps negatives, so setting -5
	/// stores 0 and the area goes dark.
	/// </summary>
	int lightTime = 0;
	internal int LightTime {
		get {
			return this.lightTime;
		}
		set {
			if(value < 0) value = 0;
			this.lightTime = value;
		}
	}

	internal AreaDisplay()
	{
		// 地形情報を作成
		int areaNum = StageClearFlag.NowAreaNumber;
		AreaInfo.AreaData areaData = AreaInfo.Instance.Array[areaNum];
		// Every new area starts lit, with LightTime at 100.
		this.LightTime = 100;
		// 背景情報を作成
		this.back = new Sprite[areaData.Width, areaData.Height];
		for(int x = 0; x < this.back.GetLength(0); x++) {
			for(int y = 0; y < this.back.GetLength(1); y++) {
				// Every tile uses the same map-chip bitmap chosen by the area. Tile (x, y) sits at
				// (x·ShowWidth, y·ShowHeight), and BackData picks its frame. With a 20-pixel chip,
				// tile (3, 1) lands at (60, 20).
				BitmapResource bitmap = BitmapResource.Array[BitmapResource.MapChip.GetNumber(areaData.UseMapChipNumber)];
				this.back[x, y] = new Sprite(bitmap);
				this.back[x, y].X = x * bitmap.ShowWidth;
				this.back[x, y].Y = y * bitmap.ShowHeight;
				this.back[x, y].ShowNumber = areaData.BackData[x, y];
			}
		}

		//ゴール情報を作成
		this.Goals = new Sprite[areaData.Goal.Count()];
		for(int i = 0; i < this.Goals.Length; i++) {
			BitmapResource bitmap = BitmapResource.Array[BitmapResource.Goal];
			this.Goals[i] = new Sprite(bitmap);
			this.Goals[i].X = areaData.Goal[i].X;
			this.Goals[i].Y = areaData.Goal[i].Y;
		}

		//ドア情報を作成
		this.Doors = new Sprite[areaData.Door.Count()];
		for(int i = 0; i < this.Doors.Length; i++) {
			BitmapResource bitmap = BitmapResource.Array[BitmapResource.Door];
			this.Doors[i] = new Sprite(bitmap);
			this.Doors[i].X = areaData.Door[i].X;
			this.Doors[i].Y = areaData.Door[i].Y;
		}

		// 壁情報を作成
		this.Walls = new RectangleF[areaData.Wall.Length];
		for(int i = 0; i < this.Walls.Length; i++) {
			this.Walls[i].X = areaData.Wall[i].X;
			this.Walls[i].Y = areaData.Wall[i].Y;
			this.Walls[i].Width = areaData.Wall[i].Width;
			this.Walls[i].Height = areaData.Wall[i].Height;
		}

		// プレイヤー情報を作成
		this.Player = CharacterState.Player;
		//エリア開始時の再生初期化
		this.Player.Point = new Vector2(areaData.PlayerStartX, areaData.PlayerStartY);

		// 敵情報を作成
		this.Enemies = new List<CharacterState>();
		for(int i = 0; i < areaData.Enemy.Count; i++) {
			// Enemies are appended in data order, so Enemies[i] matches areaData.Enemy[i]. Point
			// is set after creation so the Point setter also positions the body and weapon
			// sprites.
			this.Enemies.Add(CharacterState.CreateEnemyState(areaData.Enemy[i].ID));
			this.Enemies[i].Point = new Vector2(areaData.Enemy[i].X, areaData.Enemy[i].Y);
			this.Enemies[i].Direction = areaData.Enemy[i].Direction;
		}

		// アイテム情報を作成
		this.Items = new Tuple<int, Sprite>[areaData.Item.Count];
		for(int i = 0; i < this.Items.Length; i++) {
			Sprite sprite = new Sprite(BitmapResource.Array[BitmapResource.Item.GetNumber(areaData.Item[i].ID)]);
			// The item ID is kept next to its sprite so the item type stays known after the data
			// is gone.
			this.Items[i] = new Tuple<int, Sprite>(areaData.Item[i].ID, sprite);
			this.Items[i].Item2.X = areaData.Item[i].X;
			this.Items[i].Item2.Y = areaData.Item[i].Y;
		}

		// トラップ情報を作成
		this.Traps = new TrapState[areaData.Trap.Count];
		for(int i = 0; i < this.Traps.Length; i++) {
			this.Traps[i] = new TrapState(areaData.Trap[i].ID);
			this.Traps[i].Sprite.X = areaData.Trap[i].X;
			this.Traps[i].Sprite.Y = areaData.Trap[i].Y;
			this.Traps[i].Direction = areaData.Trap[i].Direction;
		}
	}

	/// <summary>
	/// Later draws cover earlier ones. The order is background, doors, goals, enemies, items,
	/// traps, player shots, enemy shots, then the player on top.
	/// </summary>
	internal void Draw(Display.DrawingContext dc)
	{
		// 表示の元となる原点をずらす
		dc.OffsetPoint = new Vector2(ViewLeft + this.ViewPointX, ViewTop + this.ViewPointY);
		// 描画処理を領域内に制限
		RectangleF viewRect = new RectangleF(ViewLeft, ViewTop, ViewWidth, ViewHeight);
		// This clip must be popped, and the offset zeroed, before returning. Otherwise whatever is
		// drawn later stays clipped and shifted.
		dc.PushClip(viewRect);

		// 背景を表示
		foreach(Sprite sprite in this.back) {
			if(LightTime > 0) dc.DrawSprite(sprite);
		}
		foreach(Sprite goal in this.Doors) {
			dc.DrawSprite(goal);
		}
		foreach(Sprite goal in this.Goals) {
			dc.DrawSprite(goal);
		}

		// 敵を表示
		foreach(CharacterState enemy in this.Enemies) {
			if(enemy != null && LightTime > 0) enemy.Draw(dc);
		}

		// アイテムを表示
		foreach(Tuple<int, Sprite> item in Items) {
			if(item != null && LightTime > 0) dc.DrawSprite(item.Item2);
		}

		// トラップを表示
		foreach(TrapState trap in this.Traps) {
			if(trap != null) {
				// Light-switch traps stay visible in the dark.
				if(LightTime > 0 || trap.Id == TrapData.LightSwitch) trap.Draw(dc);
			}
		}

		//自機ショットを描く
		foreach(ShotState shot in this.PlayerShot) {
			// Player shots are drawn whatever LightTime is.
			shot.Draw(dc);
		}

		//敵のショットを描く
		foreach(ShotState shot in this.EnemyShot) {
			if(LightTime > 0) shot.Draw(dc);
		}

		// プレイヤーを表示
		this.Player.Draw(dc);

		// 描画処理の制限を解除
		dc.PopClip();
		// 表示の元となる原点を元に戻す
		dc.OffsetPoint = new Vector2();
	}
}
}
