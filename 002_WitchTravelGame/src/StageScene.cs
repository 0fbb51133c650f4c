/*
 * Runs one area of a stage as a frame-driven scene. Init looks up the area data for
 * StageClearFlag.NowAreaNumber, starts its music, builds the HUD title and life icons, and creates
 * an AreaDisplay; every other method reads and edits that AreaDisplay's player, enemies, shots,
 * traps, items and walls. Each Update counts down the light timer in unlit areas and checks
 * whether a boss area is cleared, then moves characters, shots and traps and checks item pickups,
 * in that order; Draw paints the base scene, then the HUD, then the area. Movement is built from
 * shared helpers run in the order gravity, wall correction, walking and turn check. Key handlers
 * move, jump, fire and enter doors or goals until StageClear or GameOver sets the end flag, and
 * moving through a door or falling into a hole replaces Display.Scene with a fresh StageScene
 * instead of resetting this one.
 */
using System;
using System.Collections.Generic;
using SharpDX;
using WitchTravel.GUI;
using static WitchTravel.GUI.Display;
using WitchTravel.Resource;
using SpriteDirection = WitchTravel.GUI.Sprite.SpriteDirection;

namespace WitchTravel.Game
{
	/// <summary>
	/// The end flag is set only by StageClear and GameOver, and nothing in this class clears it, so
	/// once set this instance stays finished; from then on only the two action keys do anything,
	/// and both leave for stage select. The life sprite array is sized once from MaxHp in Init and
	/// is then indexed by NowHp when drawing.
	/// </summary>
	internal sealed class StageScene : Scene
	{
		//エリアの終わったフラグ
		private bool isAreaEnd = false;
		//このエリアの情報
		private AreaInfo.AreaData areaData;
		//画面描画担当の人
		private AreaDisplay areaDisplay;

		//エリアの名前などの文字描画
		private TextWriter title;
		//キャラの残り数の表示
		private Sprite[] playerLifes;

		/// <summary>
		/// A new instance is built for each door transition and hole restart in this class, so each
		/// of those forces a full garbage collection and calls CharacterState.Player.Reset(false)
		/// before Init runs. The area itself is not chosen here; Init reads it from
		/// StageClearFlag.NowAreaNumber.
		/// </summary>
		internal StageScene()
			: base(2)
		{
			GC.Collect();
		
			//プレイヤーのリセット
			CharacterState.Player.Reset(false);
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			base.Init();

			//エリアデータの読み込み
			this.areaData = AreaInfo.Instance.Array[StageClearFlag.NowAreaNumber];

			//このエリアデータの音楽を鳴らす
			BGMPlayer.Instance.Start(this.areaData.UseBGMNumber);

			//表示関係の初期化
			this.title = new TextWriter(this.Display);
			//チュートリアルエリアじゃなかったら
			if (StageClearFlag.NowStageNumber != StageClearFlag.CustomStageNumber){
				// For the custom stage the title gets no text here; StageClear or GameOver later
				// write their end message into this same writer.
				this.title.SetText(StageData.Array[StageClearFlag.NowStageNumber].Name, System.Drawing.Brushes.White);
			}
			// The title sits near the top-left corner, and the end messages written by StageClear
			// and GameOver appear at the same spot.
			this.title.X = 25;
			this.title.Y = 5;
			//残り数表示の作成
			this.playerLifes = new Sprite[CharacterState.Player.MaxHp];
			// One icon is built for each point of maximum HP; Draw then shows only the first NowHp
			// of them, so losing HP hides icons from the right.
			for (int i = 0; i < this.playerLifes.Length; i++)
			{
				Sprite s = new Sprite(BitmapResource.Array[BitmapResource.Life]);
				this.playerLifes[i] = s;
				// Icons run left to right with a 5 px gap; with a 16 px wide icon, for example,
				// the third one (i = 2) sits at X = 25 + 2 × 21 = 67.
				this.playerLifes[i].X = 25 + i * (s.Width + 5);
				// All icons share one row near the bottom of the screen.
				this.playerLifes[i].Y = 427;
			}

			//書く表示関係の初期化
			this.areaDisplay = new AreaDisplay();
		}

		/// <summary>
		/// 描画処理
		/// </summary>
		/// <param name="dc">描画用のドローイングコンテキスト</param>
		public override void Draw(DrawingContext dc)
		{
			//各自が描画
			base.Draw(dc);

			//HUDの描画
			dc.DrawText(this.title);
			// As many life icons are drawn as the current HP, so at 0 HP none appear. The HUD is
			// drawn after the base scene and before the area display.
			for (int i = 0; i < CharacterState.Player.NowHp; i++)
			{
				dc.DrawSprite(this.playerLifes[i]);
			}
			//エリアの描画
			this.areaDisplay.Draw(dc);
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		public override void Update()
		{
			//更新処理
			base.Update();

			//明かりがついてなかったら明かり処理
			if (!this.areaData.IsLightArea){
				// In unlit areas the light timer drops by one every frame; a lamp touched by the
				// player or by a player shot in Trap5Action sets it back to 100.
				this.areaDisplay.LightTime--;
			}

			//ボス戦エリアだったら
			if (this.areaData.IsBossArea)
			{
				//とりあえずtrueにしておく
				bool check = true;
				//どっかに生き残った敵がいないかチェック
				foreach(CharacterState chara in this.areaDisplay.Enemies){
					// A boss area counts as cleared only when every enemy still in the list is
					// dead. Enemies already removed from the list do not block it, and an empty
					// list clears the area on the first frame.
					if (!chara.IsDead){
						check = false;
						break;
					}
				}
				//ステージクリアチェック
				if (check){
					// This call repeats on every frame the condition holds, but StageClear only
					// acts while the end flag is unset, so the clear music, the save and the title
					// change happen once.
					StageClear();
				}
			}

			//キャラの更新
			CharaAction();
			//打てるモノの更新
			ShotAction();
			//罠の挙動更新
			TrapAction();
			//アイテムが回収されたかチェック
			CheckItemGet();
		}

		#region 更新処理など

		#region マップのスクロール
		/// <summary>
		/// オブジェクトのスクロール
		/// </summary>
		/// <param name="chara">基準となるキャラクター</param>
		private void MapScroll(CharacterState chara)
		{
			//横をスクロールさせるかどうか
			if(chara.X>AreaDisplay.ViewCenterX&&chara.X<this.areaData.AreaWidth-AreaDisplay.ViewCenterX){
				// The camera follows the character only while it is more than ViewCenterX from
				// both area edges; outside that band ViewPointX keeps its last value, so the view
				// stops at the edge. For example, if ViewCenterX were 320 and the player stood at
				// X = 500 in a wide area, ViewPointX would become -500 + 320 = -180.
				areaDisplay.ViewPointX = chara.X*(-1)+AreaDisplay.ViewCenterX;
			}
			//縦をスクロールさせるかどうか
			if (chara.Y > AreaDisplay.ViewCenterY && chara.Y < this.areaData.AreaHeight - AreaDisplay.ViewCenterY)
			{
				// The same rule applies vertically, so the view stops following near the top and
				// bottom edges.
				areaDisplay.ViewPointY = chara.Y * (-1) + AreaDisplay.ViewCenterY;
			}
		}
		#endregion

		#region アイテム関係
		/// <summary>
		/// アイテムGetチェック
		/// </summary>
		private void CheckItemGet()
		{
			//全種類調べる
			for (int i = 0; i < areaDisplay.Items.Length; i++)
			{
				// Each slot pairs an item kind (Item1) with its sprite (Item2). A null slot holds
				// nothing, which includes items already picked up.
				Tuple<int, Sprite> item = this.areaDisplay.Items[i];
				if (item == null)
				{
					continue;
				}
				// A pickup is a plain overlap between the item sprite's rectangle and the player's
				// body. The slot is cleared before the effect is applied, so each item can be
				// taken only once.
				if (item.Item2.Rect.Intersects(this.areaDisplay.Player.BodyRect))
				{
					//設置場所を空にする
					this.areaDisplay.Items[i] = null;
					//HPを回復
					if (item.Item1 == ItemData.Heal)
					{
						// A heal item adds one HP. Any other kind counts as a weapon: all player
						// shots in flight are cleared and the weapon number becomes the item kind
						// minus one, so a weapon item of kind 3, for example, selects weapon 2,
						// which CancelKeyPress fires as the cross shot.
						this.areaDisplay.Player.NowHp++;
					}
					//武器を獲得
					else
					{

						//飛ばしている物は全部消しちゃう
						this.areaDisplay.PlayerShot.Clear();
						//武器番号変更
						this.areaDisplay.Player.NowWeaponNum = item.Item1 - 1;
					}
				}
			}
		}
		#endregion

		#region キャラ系
		/// <summary>
		/// Picks the corpse frame for sprite 0 of a dead enemy by its Id. EnemyAction calls it on
		/// every frame a dead enemy other than WormMan stays in the list. BomberMan gets -1, the
		/// same value Banshee and FireSoul use while hidden.
		/// </summary>
		private void EnemyDeadImage(CharacterState enemy)
		{
			//キャラに合わされた画像番号
			int sprNum = 0;
			//それぞれのキャラごとの画像番号を取得
			switch (enemy.Id)
			{
				//ジャンピング解き放ち受け
				case EnemyData.Jumper: sprNum = 2; break;
				/// ネズミ
				case EnemyData.Rat: sprNum = 2; break;
				/// 太猫
				case EnemyData.FatCat: sprNum = 2; break;
				/// 鳥
				case EnemyData.Bird: sprNum = 2; break;
				/// ネズミ
				case EnemyData.NeedleRat: sprNum = 2; break;
				/// 槍兵
				case EnemyData.SpearMan: sprNum = 2; break;
				/// スライム
				case EnemyData.Slime: sprNum = 4; break;
				/// ドラゴン
				case EnemyData.Dragon: sprNum = 2; break;
				/// 青いドラゴン
				case EnemyData.BlueDragon: sprNum = 3; break;
				/// 女ソード男
				case EnemyData.LadySwordMan: sprNum = 3; break;
				/// 女騎士
				case EnemyData.LadyKnight: sprNum = 2; break;
				/// ミニ少女
				case EnemyData.MiniGirl: sprNum = 3; break;
				/// ダッシュ少女
				case EnemyData.DashGirl: sprNum = 3; break;
				/// 廃れた少女
				case EnemyData.RuinGirls: sprNum = 4; break;
				/// バンシー
				case EnemyData.Banshee: sprNum = 3; break;
				/// ゾンビー
				case EnemyData.Zombie: sprNum = 2; break;
				/// 燃える魂
				case EnemyData.FireSoul: sprNum = 1; break;
				/// 吐くもの
				case EnemyData.Vomiter: sprNum = 3; break;
				/// ボンバー男
				case EnemyData.BomberMan: sprNum = -1; break;
				/// ゴーレム
				case EnemyData.Golem: sprNum = 2; break;
				/// スライムボス
				case EnemyData.BossSlime: sprNum = 3; break;
				/// ゾンビボス
				case EnemyData.BossZombie: sprNum = 2; break;
				/// ドラゴンボス
				case EnemyData.BossDragon: sprNum = 3; break;
				/// バンシーボス
				case EnemyData.BossBanshee: sprNum = 3; break;
				/// デーモンボス
				case EnemyData.BossDemon: sprNum = 3; break;

				// Ids with no case here, WormMan among them, get frame 0.
				default:
					break;
			}
			// Only the first body sprite changes; any further sprites of a multi-part enemy keep
			// their last frame.
			enemy.BodySprites[0].ShowNumber = sprNum;
		}
		#endregion

		#region キャラの行動
		/// <summary>
		/// キャラの行動
		/// </summary>
		private void CharaAction()
		{
			//プレイヤーの行動
			PlayerAction();
			//エネミーの行動
			EnemyAction();
		}
		#endregion

		#region 弾の行動
		/// <summary>
		/// Player shots move and hit-test before any enemy shot moves.
		/// </summary>
		private void ShotAction()
		{
			//プレイヤーショットに行動を行う
			PlayerShotAction();
			//エネミーショットに行動を行う
			EnemyShotAction();
		}
		#region ショット共通部分
		/// <summary>
		/// 画面外に出た時に消す奴
		/// </summary>
		/// <param name="shot">打たれたものの情報</param>
		/// <param name="list">所属しているリスト情報</param>
		private void ShotDeleteArea(ShotState shot, List<ShotState> list)
		{
			// A shot is dropped once it is wholly off the area: past the left edge by its own
			// width, past the top by its own height, or with its origin beyond the right or bottom
			// edge. For a 10 px wide shot, X = -11 removes it and X = -9 keeps it. Callers run
			// this after movement and hit tests, which may already have removed the shot;
			// List.Remove then finds nothing and returns false.
			if (shot.X < shot.Width * -1)
			{
				list.Remove(shot);
			}
			else if (shot.X > this.areaData.AreaWidth)
			{
				list.Remove(shot);
			}
			else if (shot.Y < shot.Height * -1)
			{
				list.Remove(shot);
			}
			else if (shot.Y > this.areaData.AreaHeight)
			{
				list.Remove(shot);
			}
		}
		#endregion
		#region プレヤーショット
		#region 初期位置変更
		/// <summary>
		/// 三連変更
		/// </summary>
		/// <param name="num"></param>
		/// <param name="shot"></param>
		private void ChangePlayerTripleShotPosition(int num, ShotState shot)
		{
			// For the triple shot the flag records which of the three shots this is, and
			// PlayerShot4Move reads it later: 0 drifts up, 2 drifts down and 1 flies straight.
			// Shot 0 starts 15 px higher and shot 2 starts 15 px lower, and then all three get the
			// 20 px forward offset.
			shot.StartPointFlag = num;
			switch (num)
			{
				case 0:
					shot.Y -= 15;
					break;
				case 2:
					shot.Y += 15;
					break;
			}
			ChangePlayerShotPosition(shot);
		}
		/// <summary>
		/// 二連変更
		/// </summary>
		/// <param name="num"></param>
		/// <param name="shot"></param>
		private void ChangePlayerDoubleShotPosition(int num, ShotState shot)
		{
			// For the double shot, the second shot (num 1) has its direction reversed before the
			// forward offset. The pair therefore fly apart in opposite directions, each starting
			// 20 px out on its own side of the player.
			if (num == 1)
			{
				switch (shot.Direction)
				{
					case SpriteDirection.Left:
						shot.Direction = SpriteDirection.Right;
						break;
					case SpriteDirection.Right:
						shot.Direction = SpriteDirection.Left;
						break;
				}
			}
			ChangePlayerShotPosition(shot);
		}
		/// <summary>
		/// 十字変更
		/// </summary>
		/// <param name="shot"></param>
		private void ChangePlayerCrossPosition(ShotState shot)
		{
			// For the cross shot, holding Up or Down when firing starts the shot 20 px above or
			// below the player and sets flag 1 or 2, which PlayerShot2Move reads to fly it
			// vertically. With neither key held the flag keeps the value the shot was built with,
			// and only the horizontal offset is applied.
			if (PressMoveKey == MoveKey.Up)
			{
				shot.Y -= 20;
				shot.StartPointFlag = 1;
			}
			else if (PressMoveKey == MoveKey.Down)
			{
				shot.Y += 20;
				shot.StartPointFlag = 2;
			}
			else
			{
				ChangePlayerShotPosition(shot);
			}
		}
		/// <summary>
		/// 単発変更
		/// </summary>
		/// <param name="shot"></param>
		private void ChangePlayerShotPosition(ShotState shot)
		{
			// The shot is placed 20 px ahead of the shooter in its facing direction; any direction
			// other than Left or Right leaves X unchanged.
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 20;
					break;
				case SpriteDirection.Right:
					shot.X += 20;
					break;
			}
		}
		#endregion
		#region プレイヤーショットの行動を行う
		private void PlayerShotAction()
		{
			// Pattern counts the frames since a shot was fired and sets its lifetime. Each shot is
			// dispatched by Id against the player-shot bitmap numbers 0 to 5, the same numbers
			// CancelKeyPress uses for the weapon when it creates the shot.
			for (int i = 0; i < this.areaDisplay.PlayerShot.Count; i++)
			{
				ShotState shot = this.areaDisplay.PlayerShot[i];
				//行動パターン加算
				shot.Pattern++;
				//弾丸番号の判定
				if (shot.Id == BitmapResource.PlayerShot.GetNumber(0)) PlayerShot0Move(shot);
				else if (shot.Id == BitmapResource.PlayerShot.GetNumber(1)) PlayerShot1Move(shot);
				else if (shot.Id == BitmapResource.PlayerShot.GetNumber(2)) PlayerShot2Move(shot);
				else if (shot.Id == BitmapResource.PlayerShot.GetNumber(3)) PlayerShot3Move(shot);
				else if (shot.Id == BitmapResource.PlayerShot.GetNumber(4)) PlayerShot4Move(shot);
				else if (shot.Id == BitmapResource.PlayerShot.GetNumber(5)) PlayerShot5Move(shot);
				else
				{
					// An Id outside those six throws, which halts the frame update.
					throw new NotImplementedException("指定された番号が無効です");
				}
				//弾丸となにかの衝突判定
				PlayerShotAndEnemyHitTest(shot);
				//弾丸と罠の衝突判定
				PlayerShotAndTrapHitTest(shot);
				//画面外チェック
				this.ShotDeleteArea(shot, this.areaDisplay.PlayerShot);
			}
		}
		/// <summary>
		/// 罠との当たり判定
		/// </summary>
		/// <param name="shot">撃った球の情報</param>
		private void PlayerShotAndTrapHitTest(ShotState shot)
		{
			//罠の数だけまわす
			for (int i = 0; i < this.areaDisplay.Traps.Length; i++)
			{
				// The trap array has a fixed length and uses null for empty or destroyed slots, so
				// every loop over it skips nulls.
				TrapState trap = this.areaDisplay.Traps[i];

				//そこに罠がなかったら
				if (trap == null)
				{
					continue;
				}
				//衝突判定
				if (trap.Rect.Intersects(shot.Rect))
				{
					//ブロック以外には聞かない
					if (trap.Id == TrapData.BreakingBlock)
					{
						// Only a breaking block reacts: the block and the shot are both removed
						// and the loop stops, so one shot breaks at most one block. Player shots
						// pass through every other trap.
						this.areaDisplay.Traps[i] = null;
						//弾消す
						this.areaDisplay.PlayerShot.Remove(shot);
						break;
					}
				}
			}
		}
		/// <summary>
		/// エネミーとの当たり判定を求める
		/// </summary>
		/// <param name="shot">対象になっている弾</param>
		private void PlayerShotAndEnemyHitTest(ShotState shot)
		{
			//敵の数分回す
			for (int i = 0; i < this.areaDisplay.Enemies.Count; i++)
			{
				// Hits use the enemy's weak-point rectangle rather than its body, and dead enemies
				// are ignored. The shot is removed on the first hit even when the enemy takes no
				// damage, and the break that follows keeps it from reaching a second enemy.
				CharacterState chara = this.areaDisplay.Enemies[i];
				//弱点部分での当たり判定
				if (chara.WeakRect.Intersects(shot.Rect) && !chara.IsDead)
				{
					//弾消す
					this.areaDisplay.PlayerShot.Remove(shot);
					//攻撃が効くかどうかを敵IDごとにチェック
					switch (chara.Id)
					{
						/// 女ソード男
						case EnemyData.LadySwordMan:
							// LadySwordMan takes damage only while its Pattern is 1.
							// LadySwordManAction holds that value from the moment it spots the
							// player until its count reaches 40.
							if (chara.Pattern == 1)
							{
								chara.NowHp -= shot.Power;
							}
							break;
						/// 女騎士
						case EnemyData.LadyKnight:
							// LadyKnight takes damage only when it faces the same way the shot
							// flies, that is, from behind: a knight facing Left is hurt by a shot
							// travelling Left, which came from its right side.
							if (chara.Direction == shot.Direction)
							{
								chara.NowHp -= shot.Power;
							}
							break;

						default: 
							// For every other enemy a hit also zeroes StopTime before the damage.
							// BossBansheeAction uses StopTime as its phase counter, so a hit sends
							// that boss back into its follow-and-hide phase.
							chara.StopTime = 0;
							chara.NowHp -= shot.Power;
							break;
					}
					//倒してたら
					if (chara.IsDead)
					{
						//剣とソード兵士だったらショットも消す
						if (shot.Id == BitmapResource.PlayerShot.GetNumber(5))
						{
							// A kill by a weapon-5 shot removes the enemy from the list at once,
							// so it gets no corpse frame and does not fall. Any shot it holds is
							// taken out of the enemy shot list and released.
							if (chara.EquipShot != null)
							{
								this.areaDisplay.EnemyShot.Remove(chara.EquipShot);
								chara.EquipShot.HasCheck = false;
								chara.EquipShot = null;
							}
							this.areaDisplay.Enemies.Remove(chara);
						}
						else
						{
							// A kill by any other weapon only releases the held shot by clearing
							// HasCheck. The enemy stays in the list as a corpse, and on a later
							// pass EnemyAction's dead branch adds a BomberMan's bomb to the shot
							// list.
							if (chara.EquipShot != null)
							{
								chara.EquipShot.HasCheck = false;
							}
						}
					}
					//消えた弾は他の敵に当たらない
					break;
				}
			}
		}
		#region それぞれの挙動
		/// <summary>
		/// Straight shot: it moves one pixel per frame in its direction and is removed after 400
		/// frames, a range of about 400 px beyond its 20 px start offset.
		/// </summary>
		private void PlayerShot0Move(ShotState shot)
		{
			//飛ぶ方向
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 1;
					break;
				case SpriteDirection.Right:
					shot.X += 1;
					break;
			}
			//400カウント以上なら消える
			if (shot.Pattern > 400)
			{
				this.areaDisplay.PlayerShot.Remove(shot);
			}
		}
		/// <summary>
		/// Boomerang shot: it flies out for 100 frames, turns round on frame 100 and is removed
		/// once its count passes 200, so it ends near where it started. Fired to the right from X =
		/// 100, it starts at 120, turns at 220 and comes back to about 120.
		/// </summary>
		private void PlayerShot1Move(ShotState shot)
		{
			//飛ぶ方向
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 1;
					break;
				case SpriteDirection.Right:
					shot.X += 1;
					break;
			}
			if (shot.Pattern == 100)
			{
				switch (shot.Direction)
				{
					case SpriteDirection.Left:
						shot.Direction = SpriteDirection.Right;
						break;
					case SpriteDirection.Right:
						shot.Direction = SpriteDirection.Left;
						break;
				}
			}
			else if (shot.Pattern > 200)
			{
				this.areaDisplay.PlayerShot.Remove(shot);
			}
		}
		/// <summary>
		/// Cross shot: flag 1 rises and flag 2 falls one pixel per frame, and any other flag moves
		/// horizontally. It lasts 400 frames.
		/// </summary>
		private void PlayerShot2Move(ShotState shot)
		{
			//フラグがあったらうごく
			if (shot.StartPointFlag == 1) shot.Y -= 1;
			else if (shot.StartPointFlag == 2) shot.Y += 1;
			else
			{
				switch (shot.Direction)
				{
					case SpriteDirection.Left:
						shot.X -= 1;
						break;
					case SpriteDirection.Right:
						shot.X += 1;
						break;
				}
			}
			//400カウント以上なら消える
			if (shot.Pattern > 400)
			{
				this.areaDisplay.PlayerShot.Remove(shot);
			}
		}
		/// <summary>
		/// Double-shot movement is plain straight flight for 400 frames; the spread comes entirely
		/// from the opposite directions set at firing.
		/// </summary>
		private void PlayerShot3Move(ShotState shot)
		{
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 1;
					break;
				case SpriteDirection.Right:
					shot.X += 1;
					break;
			}
			//400カウント以上なら消える
			if (shot.Pattern > 400)
			{
				this.areaDisplay.PlayerShot.Remove(shot);
			}
		}

		/// <summary>
		/// Triple shot: as well as moving one pixel per frame forward, the outer shots drift 0.1 px
		/// per frame up (flag 0) or down (flag 2). Over the 400-frame life that adds 40 px to their
		/// 15 px starting offset, so they end about 55 px from the middle shot.
		/// </summary>
		private void PlayerShot4Move(ShotState shot)
		{
			if (shot.StartPointFlag == 0) shot.Y -= 0.1f;
			else if (shot.StartPointFlag == 2) shot.Y += 0.1f;
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 1;
					break;
				case SpriteDirection.Right:
					shot.X += 1;
					break;
			}
			//400カウント以上なら消える
			if (shot.Pattern > 400)
			{
				this.areaDisplay.PlayerShot.Remove(shot);
			}
		}
		/// <summary>
		/// 単発ショットの動き
		/// </summary>
		/// <param name="shot"></param>
		private void PlayerShot5Move(ShotState shot)
		{
			// Flight and lifetime match weapon 0; the difference is in PlayerShotAndEnemyHitTest,
			// where a kill by this shot removes the enemy at once.
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 1;
					break;
				case SpriteDirection.Right:
					shot.X += 1;
					break;
			}
			//400カウント以上なら消える
			if (shot.Pattern > 400)
			{
				this.areaDisplay.PlayerShot.Remove(shot);
			}
		}
		#endregion
		#endregion
		#endregion
		#region エネミーショット
		/// <summary>
		/// Moving-star platforms spawned by Trap3Action take their own path and are never tested
		/// against the player.
		/// </summary>
		private void EnemyShotAction()
		{
			for (int i = 0; i < this.areaDisplay.EnemyShot.Count; i++)
			{
				ShotState shot = this.areaDisplay.EnemyShot[i];
				// Held shots (HasCheck true) are skipped entirely, including the off-area check.
				// The enemy holding a shot positions it each frame until it lets go.
				if (shot.HasCheck)
				{
					continue;
				}
				// Every other shot has its Pattern counted up and is dispatched by Id as a bomb,
				// an explosion or enemy shot 1 to 4, then tested against the player.
				if (shot.Id != BitmapResource.Trap.GetNumber(TrapData.MoveStar))
				{
					//行動パターン加算
					shot.Pattern++;
					//弾丸番号の判定
					if (shot.Id == BitmapResource.Bomb) EnemyBombAction(shot);
					else if (shot.Id == BitmapResource.Explosion) EnemyExplosionAction(shot);
					else if (shot.Id == BitmapResource.EnemyShot.GetNumber(1)) EnemyShot1Action(shot);
					else if (shot.Id == BitmapResource.EnemyShot.GetNumber(2)) EnemyShot2Action(shot);
					else if (shot.Id == BitmapResource.EnemyShot.GetNumber(3)) EnemyShot3Action(shot);
					else if (shot.Id == BitmapResource.EnemyShot.GetNumber(4)) EnemyShot4Action(shot);
					else
					{
						// An unknown Id throws, which halts the frame update.
						throw new NotImplementedException(shot.Id + "番の弾は無効です");
					}
					//弾丸とプレイヤーの衝突判定
					EnemyShotAndPlayerHitTest(shot);
				}
				else
				{
					// Stars move here but are not hit-tested against the player, because they act
					// as platforms.
					MoveStarAction(shot);
				}
				//画面外チェック
				this.ShotDeleteArea(shot, this.areaDisplay.EnemyShot);
			}
		}

		private void MoveStarAction(ShotState shot)
		{
			CharacterState player = this.areaDisplay.Player;
			// A star drifts 0.8 px per frame and is removed after 400 frames.
			shot.Pattern++;
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 0.8f;
					break;
				case SpriteDirection.Right:
					shot.X += 0.8f;
					break;
			}
			// The player lands on a star only while falling (JumpPower below zero). Its airborne
			// flag is cleared, it is placed 20 px above the star's top, and it is carried 0.8 px
			// per frame with the star; a rising player passes up through it.
			if (player.JumpPower < 0f && shot.Rect.Intersects(player.BodyRect))
			{
				player.IsJump = false;
				player.Y = shot.Rect.Y - 20;
				if (shot.Direction == SpriteDirection.Left)
				{
					player.X -= 0.8f;
				}
				else if (shot.Direction == SpriteDirection.Right)
				{
					player.X += 0.8f;
				}
			}
			if(shot.Pattern>400)this.areaDisplay.EnemyShot.Remove(shot);
		}
		/// <summary>
		/// 弾丸とプレイヤーの衝突判定
		/// </summary>
		/// <param name="shot"></param>
		private void EnemyShotAndPlayerHitTest(ShotState shot)
		{
			// A dead or stunned player is not hit, so the 100-frame stun set on a hit also serves
			// as a grace period against further shots.
			CharacterState player = this.areaDisplay.Player;
			if (!player.IsDead && !player.IsStop)
			{
				// The shot rectangle is copied and its edges are pulled inward before the test, so
				// a bare touch does not count. RectangleF is a struct, so shot.Rect itself is
				// unchanged.
				RectangleF weapon = shot.Rect;
				weapon.Left += 2;
				weapon.Right -= 2;
				weapon.Top += 2;
				weapon.Bottom -= 2;
				if (player.BodyRect.Intersects(weapon))
				{
					//爆発呼び出し
					if (shot.Id == BitmapResource.Bomb)
					{
						// A bomb spawns an explosion offset 20 px up and left of the bomb,
						// so the blast is centred over it.
						ShotState bomb = new ShotState(BitmapResource.Explosion, shot.Power);
						bomb.X = shot.X - 20;
						bomb.Y = shot.Y - 20;
						// The explosion is added to the list EnemyShotAction is looping over, so
						// it joins at the end and is processed later in the same pass.
						this.areaDisplay.EnemyShot.Add(bomb);
					}
					//爆発以外は削除
					if(shot.Id!=BitmapResource.Explosion)this.areaDisplay.EnemyShot.Remove(shot);
					// A hit stuns the player for 100 frames and then applies damage. Bombs and
					// ordinary shots are removed on contact; an explosion stays for its full life,
					// and the stun keeps it from hitting again on the following frames.
					player.StopTime = 100;
					player.NowHp -= shot.Power;
				}
			}
		}
		
		#region それぞれの弾の挙動内容
		private void EnemyBombAction(ShotState shot)
		{
			// A bomb flies 3 px per frame horizontally, and StartPointFlag serves as its vertical
			// speed in half pixels. Holders set the flag to -10, so a thrown bomb rises 5 px on
			// its first frame and 4.5 px on the next, peaks after ten frames, and then falls ever
			// faster.
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 3;
					shot.Y += shot.StartPointFlag * 0.5f;
					break;
				case SpriteDirection.Right:
					shot.X += 3;
					shot.Y += shot.StartPointFlag * 0.5f;
					break;
			}
			shot.StartPointFlag++;
			// The cap of 15 limits the fall to 7.5 px per frame.
			if (shot.StartPointFlag > 15) shot.StartPointFlag = 15;
			//壁との判定
			for (int i = 0; i < this.areaDisplay.Walls.Length; i++)
			{
				// Touching any wall rectangle spawns an explosion 20 px up and left of the bomb,
				// removes the bomb and stops the wall loop.
				if (shot.Rect.Intersects(this.areaDisplay.Walls[i]))
				{
					//爆発呼び出し
					{
						ShotState bomb = new ShotState(BitmapResource.Explosion, shot.Power);
						bomb.X = shot.X - 20;
						bomb.Y = shot.Y - 20;
						this.areaDisplay.EnemyShot.Add(bomb);
					}
					this.areaDisplay.EnemyShot.Remove(shot);
					break;
				}
			}
			//罠との判定
			for (int i = 0; i < this.areaDisplay.Traps.Length; i++)
			{
				TrapState trap = this.areaDisplay.Traps[i];
				//罠がなければ
				if (trap == null) continue;
				//通常地形と魔法の爆発釜だったら触ると消滅
				if (trap.Rect.Intersects(shot.Rect))
				{
					// Only breaking blocks and burners set a bomb off. A breaking block is also
					// destroyed, and the method returns, so the trap loop spawns no second
					// explosion.
					if (trap.Id == TrapData.BreakingBlock || trap.Id == TrapData.Burner)
					{
						//爆発呼び出し
						{
							ShotState bomb = new ShotState(BitmapResource.Explosion, shot.Power);
							bomb.X = shot.X - 20;
							bomb.Y = shot.Y - 20;
							//通常地形は消去
							if(trap.Id == TrapData.BreakingBlock)this.areaDisplay.Traps[i] = null;
							this.areaDisplay.EnemyShot.Add(bomb);
						}
						this.areaDisplay.EnemyShot.Remove(shot);
						return;
					}
				}
			}

		}
		/// <summary>
		/// An explosion damages every enemy whose weak point it overlaps, on every frame of its
		/// life, with no dead check and no stun. An enemy caught inside the blast therefore loses
		/// shot.Power per frame for about 20 frames.
		/// </summary>
		private void EnemyExplosionAction(ShotState shot)
		{
			//敵番号
			foreach (CharacterState chara in this.areaDisplay.Enemies)
			{
				if (chara.WeakRect.Intersects(shot.Rect))
				{
					chara.NowHp -= shot.Power;
				}
			}
			//罠
			for (int i = 0; i < this.areaDisplay.Traps.Length; i++)
			{
				TrapState trap = this.areaDisplay.Traps[i];
				//罠がなければ
				if (trap == null) continue;
				// The explosion also destroys every breaking block it overlaps while it lasts;
				// other traps are left alone.
				if (trap.Id == TrapData.BreakingBlock)
				{
					if (trap.Rect.Intersects(shot.Rect))
					{
						this.areaDisplay.Traps[i] = null;
					}
				}
			}
			// An explosion is removed once its count passes 20, which is 21 updates after it was
			// spawned.
			if (shot.Pattern > 20)
			{
				this.areaDisplay.EnemyShot.Remove(shot);
			}
		}
		/// <summary>
		/// Fireball fired by dragons, bosses and burners: it moves 1 px per frame for 400 frames.
		/// </summary>
		private void EnemyShot1Action(ShotState shot)
		{
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 1;
					break;
				case SpriteDirection.Right:
					shot.X += 1;
					break;
			}
			//400カウント以上なら消える
			if (shot.Pattern > 400)
			{
				this.areaDisplay.EnemyShot.Remove(shot);
			}
		}
		/// <summary>
		/// LadySwordMan's slash: it stays where it was placed and is removed once its count passes
		/// 20.
		/// </summary>
		private void EnemyShot2Action(ShotState shot)
		{
			//20カウント以上なら消える
			if (shot.Pattern > 20)
			{
				this.areaDisplay.EnemyShot.Remove(shot);
			}
		}
		/// <summary>
		/// MiniGirl's shot moves 2 px per frame for 200 frames, about 400 px in all.
		/// </summary>
		private void EnemyShot3Action(ShotState shot)
		{
			switch (shot.Direction)
			{
				case SpriteDirection.Left:
					shot.X -= 2;
					break;
				case SpriteDirection.Right:
					shot.X += 2;
					break;
			}
			//200カウント以上なら消える
			if (shot.Pattern > 200)
			{
				this.areaDisplay.EnemyShot.Remove(shot);
			}
		}
		/// <summary>
		/// This shot falls straight down 2 px per frame whatever its direction. Vomiter and
		/// BossDemon use it, and it is removed after 400 frames or once it leaves the bottom of the
		/// area.
		/// </summary>
		private void EnemyShot4Action(ShotState shot)
		{
			shot.Y += 2;
			//400カウント以上なら消える
			if (shot.Pattern > 400)
			{
				this.areaDisplay.EnemyShot.Remove(shot);
			}
		}
		#endregion
		#endregion
		#endregion

		#region それぞれの敵の行動
		#region キャラ共通
		/// <summary>
		/// 敵を消すメソッド
		/// </summary>
		/// <param name="enemy"></param>
		private void EnemyDelete(CharacterState enemy)
		{
			// HP is zeroed before the enemy is removed from the list. This method is passed to
			// CharaHoleIn as the callback for enemies that fall out of the area.
			enemy.NowHp = 0;
			this.areaDisplay.Enemies.Remove(enemy);
		}
		/// <summary>
		/// プレイヤーの方向を向く
		/// </summary>
		/// <param name="enemy"></param>
		private void AutoDirChange(CharacterState enemy)
		{
			// The enemy turns toward the player by comparing the horizontal centres of their body
			// rectangles; when the centres are equal its direction is left as it was.
			if (this.areaDisplay.Player.BodyRect.Center.X < enemy.BodyRect.Center.X)
			{
				enemy.Direction = SpriteDirection.Left;
			}
			else if (this.areaDisplay.Player.BodyRect.Center.X > enemy.BodyRect.Center.X)
			{
				enemy.Direction = SpriteDirection.Right;
			}
		}
		#endregion
		/// <summary>
		/// すべての敵のアクションを定義
		/// </summary>
		private void EnemyAction()
		{
			//全敵のIdごとにそれぞれの行動を行う
			for (int i = 0; i < this.areaDisplay.Enemies.Count; i++)
			{
				CharacterState chara = this.areaDisplay.Enemies[i];
				if (chara == null)
				{
					continue;
				}
				//穴に落ちたら死亡
				CharaHoleIn(chara, EnemyDelete);
				// An enemy whose Y goes below -100 is deleted, as is one that falls out of the
				// bottom. BossSlime climbs off the top but teleports once its Y passes -80, so it
				// reaches about -82 at most and never hits this cut.
				if (chara.Y < -100)
				{
					EnemyDelete(chara);
				}
				//敵が生きていたら行動
				if (!chara.IsDead)
				{
					//敵の種類で条件わけ
					switch (chara.Id)
					{
						//ジャンピング解き放ち受け
						case EnemyData.Jumper: JumperAction(chara); 
							break;
						/// ネズミ
						case EnemyData.Rat: RatAction(chara); 
							break;
						/// 太猫
						case EnemyData.FatCat: FatCatAction(chara); 
							break;
						/// 鳥
						case EnemyData.Bird: BirdAction(chara); 
							break;
						/// ネズミ
						case EnemyData.NeedleRat: NeedleRatAction(chara);
							break;
						/// 槍兵
						case EnemyData.SpearMan: SpearManAction(chara);
							break;
						/// スライム
						case EnemyData.Slime: SlimeAction(chara);
							break;
						/// ワーム戦士
						case EnemyData.WormMan: WormManAction(chara);
							break;
						/// ドラゴン
						case EnemyData.Dragon: DragonAction(chara);
							break;
						/// 青いドラゴン
						case EnemyData.BlueDragon: BlueDragonAction(chara);
							break;
						/// 女ソード男
						case EnemyData.LadySwordMan: LadySwordManAction(chara);
							break;
						/// 女騎士
						case EnemyData.LadyKnight: LadyKnightAction(chara);
							break;
						/// ミニ少女
						case EnemyData.MiniGirl: MiniGirlAction(chara);
							break;
						/// ダッシュ少女
						case EnemyData.DashGirl: DashGirlAction(chara);
							break;
						/// 廃れた少女
						case EnemyData.RuinGirls: RuinGirlsAction(chara);
							break;
						/// バンシー
						case EnemyData.Banshee: BansheeAction(chara);
							break;
						/// ゾンビー
						case EnemyData.Zombie: ZombieAction(chara);
							break;
						/// 燃える魂
						case EnemyData.FireSoul: FireSoulAction(chara);
							break;
						/// 吐くもの
						case EnemyData.Vomiter: VomiterAction(chara);
							break;
						/// ボンバー男
						case EnemyData.BomberMan: BomberManAction(chara);
							break;
						/// ゴーレム
						case EnemyData.Golem: GolemAction(chara);
							break;
						/// スライムボス
						case EnemyData.BossSlime: BossSlimeAction(chara);
							break;
						/// ゾンビボス
						case EnemyData.BossZombie: BossZombieAction(chara);
							break;
						/// ドラゴンボス
						case EnemyData.BossDragon: BossDragonAction(chara);
							break;
						/// バンシーボス
						case EnemyData.BossBanshee: BossBansheeAction(chara);
							break;
						/// デーモンボス
						case EnemyData.BossDemon: BossDemonAction(chara);
							break;

						// An enemy Id with no handler throws, which halts the update.
						default: throw new NotImplementedException(chara.Id + "番の敵はありません");
					}
				}
				else
				{
					//もう一回だけ出すために消したオブジェは排除
					if (chara.Id != EnemyData.WormMan)
					{
						//描画を死んじゃった絵に
						EnemyDeadImage(chara);
						//ささってたら当たり判定
						if (chara.Id == EnemyData.NeedleRat)
						{
							// Corpses other than WormMan get their death frame first, and all
							// corpses then keep falling under gravity and the wall test. A dead
							// NeedleRat still hurts the player on contact.
							CharaAndTargetHitTest(chara, this.areaDisplay.Player);
						}
						else if (chara.Id == EnemyData.BomberMan)
						{
							if (chara.EquipShot != null)
							{
								// A dead BomberMan's bomb is added to the enemy shot list and
								// released here. It flies off from the last position
								// BomberManAction gave it, keeping the direction set there and
								// starting with the upward flag of -10.
								this.areaDisplay.EnemyShot.Add(chara.EquipShot);
								chara.EquipShot.HasCheck = false;
								chara.EquipShot = null;
							}
						}
					}
					//重力
					CharaGravity(chara);
					//地形との当たり判定
					CharaAndWallHitTest(chara);
				}
			}
		}
		#region エネミーの行動
		#region 雑魚
		#region ジャンピング解き放ち受け
		/// <summary>
		/// Hops toward the player: each frame it hurts the player on contact, turns to face them,
		/// falls and settles on walls. While it is grounded ShotDelay counts down; at 0 it jumps
		/// with power 50 and reloads the count to 8, so it waits nine grounded frames between hops.
		/// </summary>
		private void JumperAction(CharacterState enemy)
		{
			//敵とプレイヤーの当たり判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//自動で体を置く方向向く
			AutoDirChange(enemy);
			//重力発生
			CharaGravity(enemy);
			//当たり判定
			CharaAndWallHitTest(enemy);
			//飛んでなかったら
			if (!enemy.IsJump)
			{
				//適正なタイミングだったら飛ぶ
				if (enemy.ShotDelay == 0)
				{
					enemy.ShotDelay = 8;
					enemy.BodySprites[0].ShowNumber = 1;
					CharaJump(enemy, 50);
				}
				else enemy.ShotDelay--;
			}
		}
		#endregion
		#region ネズミ
		/// <summary>
		/// Walks at 1 px per frame, alternating frames 0 and 1, and turns round at walls, area
		/// edges and ledges (floorCheck true), so it patrols a single platform.
		/// </summary>
		private void RatAction(CharacterState enemy)
		{
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//重力発生
			CharaGravity(enemy);
			//当たり判定
			CharaAndWallHitTest(enemy);
			//移動
			CharaMove(enemy, 1f, 0, 1);
			//移動可能か
			if (MoveCheck(true, enemy))
			{
				if (enemy.Direction == SpriteDirection.Left)
				{
					enemy.Direction = SpriteDirection.Right;
				}
				else if (enemy.Direction == SpriteDirection.Right)
				{
					enemy.Direction = SpriteDirection.Left;
				}
			}
		}
		#endregion
		#region 太猫
		/// <summary>
		/// Walks at 0.7 px per frame and turns only at walls and area edges, so it walks off
		/// ledges. When it is not turning it looks 30 px ahead of its body and jumps with power 40
		/// if the player is there; CharaJump ignores the request while it is airborne.
		/// </summary>
		private void FatCatAction(CharacterState enemy)
		{
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//重力発生
			CharaGravity(enemy);
			//当たり判定
			CharaAndWallHitTest(enemy);
			//移動
			CharaMove(enemy, 0.7f, 1, 0);
			//移動可能か
			if (MoveCheck(false, enemy))
			{
				if (enemy.Direction == SpriteDirection.Left)
				{
					enemy.Direction = SpriteDirection.Right;
				}
				else if (enemy.Direction == SpriteDirection.Right)
				{
					enemy.Direction = SpriteDirection.Left;
				}
			}
			else
			{
				//近くにプレイヤーがいたらジャンプ
				RectangleF rect = enemy.BodyRect;
				switch (enemy.Direction)
				{
					case SpriteDirection.Left:
						rect.Left -= 30;
						break;
					case SpriteDirection.Right:
						rect.Right += 30;
						break;
				}
				if (rect.Intersects(this.areaDisplay.Player.BodyRect))
				{
					enemy.BodySprites[0].ShowNumber = 1;
					CharaJump(enemy, 40);
				}
			}
		}
		#endregion
		#region 鳥
		/// <summary>
		/// Bird has no gravity, so it stays at a fixed height, and it turns only at walls and area
		/// edges.
		/// </summary>
		private void BirdAction(CharacterState enemy)
		{
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//当たり判定
			CharaAndWallHitTest(enemy);
			//移動
			CharaMove(enemy, 1f, 0, 1);
			//移動可能か
			if (MoveCheck(false, enemy))
			{
				if (enemy.Direction == SpriteDirection.Left)
				{
					enemy.Direction = SpriteDirection.Right;
				}
				else if (enemy.Direction == SpriteDirection.Right)
				{
					enemy.Direction = SpriteDirection.Left;
				}
			}
		}
		#endregion
		#region ネズミ
		/// <summary>
		/// Same ledge-aware patrol as the rat, at 2.5 px per frame; once dead it still hurts the
		/// player on contact (see EnemyAction).
		/// </summary>
		private void NeedleRatAction(CharacterState enemy)
		{
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//重力発生
			CharaGravity(enemy);
			//当たり判定
			CharaAndWallHitTest(enemy);
			//移動
			CharaMove(enemy, 2.5f, 0, 1);
			//向き変更か
			if (MoveCheck(true, enemy))
			{
				if (enemy.Direction == SpriteDirection.Left)
				{
					enemy.Direction = SpriteDirection.Right;
				}
				else if (enemy.Direction == SpriteDirection.Right)
				{
					enemy.Direction = SpriteDirection.Left;
				}
			}
		}
		#endregion
		#region 槍兵
		/// <summary>
		/// Same ledge-aware patrol at 0.3 px per frame. As for every enemy, the contact test also
		/// counts its weapon rectangle when HasWeapon is set.
		/// </summary>
		private void SpearManAction(CharacterState enemy)
		{
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//重力発生
			CharaGravity(enemy);
			//当たり判定
			CharaAndWallHitTest(enemy);
			//移動
			CharaMove(enemy, 0.3f, 0, 1);
			//移動可能か
			if (MoveCheck(true, enemy))
			{
				if (enemy.Direction == SpriteDirection.Left)
				{
					enemy.Direction = SpriteDirection.Right;
				}
				else if (enemy.Direction == SpriteDirection.Right)
				{
					enemy.Direction = SpriteDirection.Left;
				}
			}
		}
		#endregion
		#region スライム系
		/// <summary>
		/// Pattern holds one of two phases. Below 100 the slime clings to the ceiling, crawls and
		/// watches for the player; at 100 it drops, and it stays in that falling phase because
		/// nothing here lowers Pattern again.
		/// </summary>
		private void SlimeAction(CharacterState enemy)
		{
			CharacterState chara = this.areaDisplay.Player;
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//地面点滅中
			if (enemy.Pattern < 100)
			{
				// Each frame it pushes up 3 px and lets the wall test push it back. When Y ends
				// where it started it is pressed against a ceiling and may crawl; while it is
				// still rising toward a ceiling it does not crawl.
				float befY = enemy.Y;
				//天井に刺さる
				enemy.Y -= 3;
				//移動できるなら天井に移動してない
				//場合天井にあたったと判断
				CharaAndWallHitTest(enemy);
				//天井に刺さって後だったらチェック
				if (befY == enemy.Y)
				{
					CharaMove(enemy, 0.7f, 0, 1);
					//移動方向
					if (MoveCheck(false, enemy))
					{
						if (enemy.Direction == SpriteDirection.Left)
						{
							enemy.Direction = SpriteDirection.Right;
						}
						else if (enemy.Direction == SpriteDirection.Right)
						{
							enemy.Direction = SpriteDirection.Left;
						}
					}
					//x座標がスライム自体の範囲内に入ったら
					if (chara.BodyRect.X > enemy.BodyRect.X &&
						chara.BodyRect.X < enemy.BodyRect.X + enemy.BodyRect.Width)
					{
						// It drops once the left edge of the player's body lies strictly inside
						// its own horizontal span. For a slime spanning X 200 to 240, a player at
						// X = 210 sets off the drop and one at 240 does not.
						enemy.Pattern = 100;
					}
				}
			}
			else
			{
				//重力により落ちる
				CharaGravity(enemy);
				//当たり判定
				CharaAndWallHitTest(enemy);
				//見た目を変更
				if (enemy.IsJump)
				{
					// The slime shows frame 2 while falling and frame 3 once it has landed.
					enemy.BodySprites[0].ShowNumber = 2;
				}
				else
				{
					enemy.BodySprites[0].ShowNumber = 3;
				}
			}
		}
		#endregion
		#region ワーム戦士
		/// <summary>
		/// Walks at 0.75 px per frame and turns at ledges. Both frame arguments are 0, so walking
		/// never changes its first sprite's frame.
		/// </summary>
		private void WormManAction(CharacterState enemy)
		{
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//生きていたら
			if (!enemy.IsDead)
			{
				//重力
				CharaGravity(enemy);
				//地形
				CharaAndWallHitTest(enemy);
				//移動
				CharaMove(enemy, 0.75f, 0, 0);
				//移動可能かチェック
				if (MoveCheck(true, enemy))
				{
					if (enemy.Direction == SpriteDirection.Left)
					{
						enemy.Direction = SpriteDirection.Right;
					}
					else if (enemy.Direction == SpriteDirection.Right)
					{
						enemy.Direction = SpriteDirection.Left;
					}
				}
			}
			else
			{
				//全身描画を増やす
				if (enemy.Pattern > 0)
				{
					enemy.Pattern = -1;
					for (int i = 0; i < enemy.BodySprites.Length; i++)
					{
						//背中だったら特殊に
						if (enemy.BodySprites[i].ShowNumber == 0)
						{
							enemy.BodySprites[i].ShowNumber = 2;
						}
						//背中以外は普通に
						else
							enemy.BodySprites[i].ShowNumber = 3;
					}
				}
			}
		}
		#endregion
		#region ドラゴン軍団
		/// <summary>
		/// Pattern runs a 210-frame cycle. The frame alternates between 0 and 1 every 30 counts up
		/// to 150 and then holds; at 180 a fireball is placed one sprite width ahead at the
		/// dragon's own Y, and at 210 the cycle restarts.
		/// </summary>
		private void DragonAction(CharacterState enemy)
		{
			//プレイヤーの方向向く
			AutoDirChange(enemy);
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//重力
			CharaGravity(enemy);
			//地形
			CharaAndWallHitTest(enemy);
			//行動パターン
			enemy.Pattern++;
			if (enemy.Pattern < 30)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.Pattern < 60)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.Pattern < 90)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.Pattern < 120)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.Pattern < 150)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.Pattern == 180)
			{
				//炎の弾を設置
				ShotState shot = new ShotState(BitmapResource.EnemyShot.GetNumber(1), enemy.Power);
				shot.Direction = enemy.Direction;
				shot.X = enemy.X;
				shot.Y = enemy.Y;
				switch (shot.Direction)
				{
					case SpriteDirection.Left:
						shot.X -= enemy.BodySprites[0].Width;
						break;
					case SpriteDirection.Right:
						shot.X += enemy.BodySprites[0].Width;
						break;
				}
				enemy.BodySprites[0].ShowNumber = 1;
				this.areaDisplay.EnemyShot.Add(shot);
			}
			else if (enemy.Pattern == 210)
			{
				enemy.Pattern = 0;
			}
		}
		#endregion
		#region 青いドラゴン
		/// <summary>
		/// Pattern serves as vertical speed, +1 or -1 px per frame, and a Pattern of 0 is first
		/// turned into 1, downward. The speed reverses when the wall test puts Y back where it
		/// started, so the dragon bobs between floor and ceiling. ShotDelay runs the same 210-frame
		/// blink-and-fire cycle as DragonAction, showing frame 2 when it fires.
		/// </summary>
		private void BlueDragonAction(CharacterState enemy)
		{
			//移動してるかどうかチェック用
			float befY = enemy.Y;
			if (enemy.Pattern == 0)
			{
				enemy.Pattern = 1;
			}
			enemy.Y += enemy.Pattern;
			//地形
			this.CharaAndWallHitTest(enemy);
			//移動してなかったらパターン変更
			if (enemy.Y == befY)
			{
				if (enemy.Pattern > 0)
					enemy.Pattern = -1;
				else
					enemy.Pattern = 1;
			}
			//プレイヤーの方向向く
			AutoDirChange(enemy);
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//行動パターン
			enemy.ShotDelay++;
			if (enemy.ShotDelay < 30)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.ShotDelay < 60)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.ShotDelay < 90)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.ShotDelay < 120)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.ShotDelay < 150)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.ShotDelay == 180)
			{
				//炎の弾を設置
				ShotState shot = new ShotState(BitmapResource.EnemyShot.GetNumber(1), enemy.Power);
				shot.Direction = enemy.Direction;
				shot.X = enemy.X;
				shot.Y = enemy.Y;
				switch (shot.Direction)
				{
					case SpriteDirection.Left:
						shot.X -= enemy.BodySprites[0].Width;
						break;
					case SpriteDirection.Right:
						shot.X += enemy.BodySprites[0].Width;
						break;
				}
				enemy.BodySprites[0].ShowNumber = 2;
				this.areaDisplay.EnemyShot.Add(shot);
			}
			else if (enemy.ShotDelay == 210)
			{
				enemy.ShotDelay = 0;
			}
		}
		#endregion
		#region 魔法作り男
		#region ソード男
		/// <summary>
		/// Stands still and faces the player. While idle it checks a box reaching 20 px ahead of
		/// its body, and if the player is inside it starts an attack with frame 1, ShotDelay 1 and
		/// Pattern 1. Pattern 1 is the only state in which player shots hurt it, and it lasts until
		/// the reset at count 40.
		/// </summary>
		private void LadySwordManAction(CharacterState enemy)
		{
			CharacterState chara = this.areaDisplay.Player;
			//重力
			this.CharaGravity(enemy);
			//地形
			this.CharaAndWallHitTest(enemy);
			//プレイヤーの方に向く
			AutoDirChange(enemy);
			//衝突判定
			this.CharaAndTargetHitTest(enemy, chara);
			//ショットが飛んできてない場合のみ自由行動
			if (enemy.ShotDelay == 0)
			{
				RectangleF checkRect = enemy.BodyRect;
				switch (enemy.Direction)
				{
					case SpriteDirection.Left:
						checkRect.Left -= 20;
						break;
					case SpriteDirection.Right:
						checkRect.Right += 20;
						break;
				}
				//近くにプレイヤーがいたらショットタイム
				if (checkRect.Intersects(chara.BodyRect))
				{
					enemy.BodySprites[0].ShowNumber = 1;
					enemy.ShotDelay++;
					enemy.Pattern = 1;
				}
				else enemy.Pattern = 0;
			}
			else
			{
				enemy.ShotDelay++;
				// At count 20 a stationary slash is placed one body width ahead and lasts 20
				// frames; at 40 everything returns to idle.
				if (enemy.ShotDelay == 20)
				{
					//とばす
					ShotState shot = new ShotState(BitmapResource.EnemyShot.GetNumber(2), enemy.Power);
					shot.Direction = enemy.Direction;
					shot.X = enemy.X;
					shot.Y = enemy.Y;
					switch (shot.Direction)
					{
						case SpriteDirection.Left:
							shot.X -= enemy.BodyRect.Width;
							break;
						case SpriteDirection.Right:
							shot.X += enemy.BodyRect.Width;
							break;
					}
					this.areaDisplay.EnemyShot.Add(shot);
					enemy.BodySprites[0].ShowNumber = 2;
				}
				else if (enemy.ShotDelay == 40)
				{
					enemy.BodySprites[0].ShowNumber = 0;
					enemy.ShotDelay = 0;
					enemy.Pattern = 0;
				}
			}
		}
		#endregion
		#region 女騎士
		/// <summary>
		/// Patrols at 2 px per frame and turns at ledges; it can be hurt only from behind (see
		/// PlayerShotAndEnemyHitTest).
		/// </summary>
		private void LadyKnightAction(CharacterState enemy)
		{
			//衝突判定
			this.CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//重力
			this.CharaGravity(enemy);
			//地形
			this.CharaAndWallHitTest(enemy);
			//移動
			CharaMove(enemy, 2f, 0, 1);
			if (MoveCheck(true, enemy))
			{
				if (enemy.Direction == SpriteDirection.Left)
				{
					enemy.Direction = SpriteDirection.Right;
				}
				else if (enemy.Direction == SpriteDirection.Right)
				{
					enemy.Direction = SpriteDirection.Left;
				}
			}
		}
		#endregion
		#region ミニ少女
		/// <summary>
		/// ShotDelay drives a 240-frame cycle. For counts 1 to 149 the enemy runs at 2 px per frame
		/// and turns at ledges; after that it stands in frame 2 and fires at 180, 210 and 240, the
		/// last of which also restarts the count.
		/// </summary>
		private void MiniGirlAction(CharacterState enemy)
		{
			//衝突判定
			this.CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//重力
			this.CharaGravity(enemy);
			//地形
			this.CharaAndWallHitTest(enemy);
			//ウロウロならでカウントが進む
			enemy.ShotDelay++;
			//駆け足
			if (enemy.ShotDelay < 150)
			{
				CharaMove(enemy, 2f, 0, 1);
				if (MoveCheck(true, enemy))
				{
					if (enemy.Direction == SpriteDirection.Left)
					{
						enemy.Direction = SpriteDirection.Right;
					}
					else if (enemy.Direction == SpriteDirection.Right)
					{
						enemy.Direction = SpriteDirection.Left;
					}
				}
			}
			else
			{
				enemy.BodySprites[0].ShowNumber = 2;
				// The three firing counts share one case; each shot starts one sprite width ahead
				// at the enemy's Y and travels 2 px per frame.
				switch (enemy.ShotDelay)
				{
					case 180:
					case 210:
					case 240:
						//炎の弾を設置
						ShotState shot = new ShotState(BitmapResource.EnemyShot.GetNumber(3), enemy.Power);
						shot.Direction = enemy.Direction;
						shot.X = enemy.X;
						shot.Y = enemy.Y;
						switch (shot.Direction)
						{
							case SpriteDirection.Left:
								shot.X -= enemy.BodySprites[0].Width;
								break;
							case SpriteDirection.Right:
								shot.X += enemy.BodySprites[0].Width;
								break;
						}
						this.areaDisplay.EnemyShot.Add(shot);
						break;
				}
				//カウントリセット
				if (enemy.ShotDelay == 240)
				{
					enemy.ShotDelay = 0;
				}
			}
		}
		#endregion
		#region ダッシュ少女
		/// <summary>
		/// Chases the player at 1.8 px per frame only while their vertical spans overlap within a
		/// 10 px margin; otherwise it stands in frame 0. For an enemy spanning Y 100 to 130, a
		/// player whose body ends at Y 92 still counts, because 90 is less than 92, provided the
		/// player's top is above 140.
		/// </summary>
		private void DashGirlAction(CharacterState enemy)
		{
			CharacterState chara = this.areaDisplay.Player;
			//衝突判定
			this.CharaAndTargetHitTest(enemy, chara);
			//重力
			this.CharaGravity(enemy);
			//地形
			this.CharaAndWallHitTest(enemy);
			//プレイヤーの方に向く
			AutoDirChange(enemy);
			//プレイヤーとの距離が近くにいて、怯んでないチェック
			if (enemy.BodyRect.Top - 10 < chara.BodyRect.Bottom &&
				enemy.BodyRect.Bottom + 10 > chara.BodyRect.Top)
			{
				enemy.ShotDelay = 0;
				//少し速く移動する
				CharaMove(enemy, 1.8f, 1, 2);
			}
			else
			{
				//見た目を戻す
				enemy.BodySprites[0].ShowNumber = 0;
			}
		}
		#endregion
		#region 廃れた少女
		/// <summary>
		/// Uses the same 30-frame blink as the dragon up to 150. At 180 it creates a bomb of power
		/// 3, marks it as held and adds it to the shot list; at 200 it lets go, and at 220 the
		/// cycle restarts.
		/// </summary>
		private void RuinGirlsAction(CharacterState enemy)
		{
			//プレイヤーの方向向く
			AutoDirChange(enemy);
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//重力
			CharaGravity(enemy);
			//地形
			CharaAndWallHitTest(enemy);
			//行動パターン
			enemy.Pattern++;
			if (enemy.Pattern < 30)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.Pattern < 60)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.Pattern < 90)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.Pattern < 120)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.Pattern < 150)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.Pattern == 180)
			{
				//弾を設置
				ShotState shot = new ShotState(BitmapResource.Bomb, 3);
				// HasCheck makes EnemyShotAction skip the bomb while it is held, so it neither
				// moves, explodes nor hurts the player until it is released.
				shot.HasCheck = true;
				enemy.EquipShot = shot;
				this.areaDisplay.EnemyShot.Add(shot);
				enemy.BodySprites[0].ShowNumber = 2;
			}
			else if (enemy.Pattern == 200)
			{
				// Releasing only clears HasCheck and the reference. The bomb keeps the -10 flag
				// and the direction set below, so it arcs up and forward from above the enemy's
				// head.
				enemy.EquipShot.HasCheck = false;
				enemy.EquipShot = null;
				enemy.BodySprites[0].ShowNumber = 3;
			}
			else if (enemy.Pattern == 220)
			{
				enemy.BodySprites[0].ShowNumber = 0;
				enemy.Pattern = 0;
			}
			//撃っていない時は気にしない
			if (enemy.EquipShot != null)
			{
				// While held, the bomb is kept 20 px above the enemy, facing the same way, with
				// its vertical flag primed at -10 for the throw.
				enemy.EquipShot.StartPointFlag = -10;
				enemy.EquipShot.Direction = enemy.Direction;
				enemy.EquipShot.X = enemy.X;
				enemy.EquipShot.Y = enemy.Y - 20;
			}
		}
		#endregion
		#endregion
		#region バンシー
		/// <summary>
		/// Banshee lies dormant until the player comes near, and once woken it stays awake because
		/// nothing here sets ShotDelay back to 0.
		/// </summary>
		private void BansheeAction(CharacterState enemy)
		{
			//近くプレイヤーがいるかチェック用
			RectangleF rect = enemy.BodyRect;
			// The detection box starts 20 px up and left of the body and is a fixed 60 by 60
			// whatever the body's size. A body at (100, 100) is checked against the square from
			// (80, 80) to (140, 140).
			rect.X -= 20;
			rect.Y -= 20;
			rect.Width = 60;
			rect.Height = 60;
			//起動
			if (rect.Intersects(this.areaDisplay.Player.BodyRect))
			{
				enemy.BodySprites[0].ShowNumber = 1;
				enemy.ShotDelay = 1;
			}

			//停止中
			if (enemy.ShotDelay == 0)
			{
				// While dormant it runs a 100-count cycle: frame -1 below 80, frame 0 from 80 to
				// 99, then back to -1 and a restart at 100. In this state it has no contact
				// damage, gravity or wall test.
				enemy.Pattern++;
				if (enemy.Pattern < 80)
				{
					enemy.BodySprites[0].ShowNumber = -1;
				}
				else if (enemy.Pattern < 100)
				{
					enemy.BodySprites[0].ShowNumber = 0;
				}
				else if (enemy.Pattern == 100)
				{
					enemy.BodySprites[0].ShowNumber = -1;
					enemy.Pattern = 0;
				}
			}
			//起動中
			else
			{
				// Once awake it hurts on contact, falls, collides with walls and chases the player
				// at 2 px per frame.
				CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
				CharaGravity(enemy);
				CharaAndWallHitTest(enemy);
				AutoDirChange(enemy);
				//移動
				CharaMove(enemy, 2f, 1, 2);
			}
		}
		#endregion
		#endregion
		#region 白雲
		#region ゾンビー
		/// <summary>
		/// Shambles toward the player at 0.3 px per frame with no turn check; walls stop it through
		/// the wall test.
		/// </summary>
		private void ZombieAction(CharacterState enemy)
		{
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			this.CharaGravity(enemy);
			this.CharaAndWallHitTest(enemy);
			AutoDirChange(enemy);
			//移動
			CharaMove(enemy, 0.3f, 0, 1);
		}
		#endregion
		#region 燃える魂
		/// <summary>
		/// FireSoul floats, with no gravity or wall test. ShotDelay moves it up 0.5 px per frame
		/// for counts below 60 and down for counts 60 to 119, restarting at 120. Pattern shows it
		/// with frame 0 for counts 50 to 99 and hides it with frame -1 otherwise, over a 100-count
		/// cycle.
		/// </summary>
		private void FireSoulAction(CharacterState enemy)
		{
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			AutoDirChange(enemy);

			enemy.Pattern++;
			//浮き沈み
			enemy.ShotDelay++;
			if (enemy.ShotDelay < 60)
			{
				enemy.Y -= 0.5f;
			}
			else if (enemy.ShotDelay < 120)
			{
				enemy.Y += 0.5f;
			}
			else
				enemy.ShotDelay = 0;

			if (enemy.Pattern < 50)
			{
				enemy.BodySprites[0].ShowNumber = -1;
			}
			else if (enemy.Pattern < 100)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.Pattern == 100)
			{
				enemy.BodySprites[0].ShowNumber = -1;
				enemy.Pattern = 0;
			}
		}
		#endregion
		#endregion
		#region 不明
		#region 吐くもの
		/// <summary>
		/// Attacks only when the player is more than 30 px below it and the player's left edge lies
		/// inside its span, less 10 px on the right. Otherwise it patrols at 0.7 px per frame,
		/// turns at ledges and resets its firing count.
		/// </summary>
		private void VomiterAction(CharacterState enemy)
		{
			CharacterState chara = this.areaDisplay.Player;
			this.CharaAndTargetHitTest(enemy, chara);
			this.CharaGravity(enemy);
			this.CharaAndWallHitTest(enemy);
			// removeF is true when the enemy is not attacking.
			bool removeF;
			//敵がプレイヤーより下にいる場合は
			if (chara.Y > enemy.Y + 30 &&
				chara.BodyRect.X > enemy.BodyRect.X)
				removeF = !(chara.BodyRect.X < enemy.BodyRect.X + enemy.BodyRect.Width - 10);
			else removeF = true;
			//吐く
			if (!removeF)
			{
				// While attacking it drops a falling shot every 25 frames, from 5 px right of its
				// origin and 20 px below it.
				enemy.ShotDelay++;
				if (enemy.ShotDelay == 25)
				{
					ShotState shot = new ShotState(BitmapResource.EnemyShot.GetNumber(4), enemy.Power);
					shot.Direction = enemy.Direction;
					shot.X = enemy.X + 5;
					shot.Y = enemy.Y + 20;
					this.areaDisplay.EnemyShot.Add(shot);
					enemy.ShotDelay = 0;
				}
				enemy.BodySprites[0].ShowNumber = 2;
			}
			else
			{
				enemy.ShotDelay = 0;
				CharaMove(enemy, 0.7f, 0, 1);
				if (MoveCheck(true, enemy))
				{
					if (enemy.Direction == SpriteDirection.Left)
					{
						enemy.Direction = SpriteDirection.Right;
					}
					else if (enemy.Direction == SpriteDirection.Right)
					{
						enemy.Direction = SpriteDirection.Left;
					}
				}
			}
		}
		#endregion
		#region ボンバー男
		/// <summary>
		/// Carries a bomb that it does not throw while alive. The first frame creates the bomb,
		/// marked as held but not yet in the shot list; every later frame pins it to the enemy's
		/// position with the -10 flag and a direction opposite to the enemy's facing, which points
		/// away from the player the enemy faces. The bomb enters the list only when the enemy dies.
		/// </summary>
		private void BomberManAction(CharacterState enemy)
		{
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//重力発生
			CharaGravity(enemy);
			//当たり判定
			CharaAndWallHitTest(enemy);
			//プレイヤー方向
			AutoDirChange(enemy);
			ShotState shot;
			if (enemy.EquipShot == null)
			{
				shot = new ShotState(BitmapResource.Bomb, 3);
				shot.HasCheck = true;
				enemy.EquipShot = shot;
			}
			else
			{
				shot = enemy.EquipShot;
				switch (enemy.Direction)
				{
					case SpriteDirection.Left:
						shot.Direction = SpriteDirection.Right;
						break;
					case SpriteDirection.Right:
						shot.Direction = SpriteDirection.Left;
						break;
				}
				shot.StartPointFlag = -10;
				shot.X = enemy.X;
				shot.Y = enemy.Y;
			}
		}
		#endregion
		#region ゴーレム
		/// <summary>
		/// Golem skips the contact test and uses its own fixed rectangles at its origin: a 40 by 10
		/// top and a 40 by 30 body, built before it moves this frame. It patrols at 0.5 px per
		/// frame and turns at ledges.
		/// </summary>
		private void GolemAction(CharacterState enemy)
		{
			CharacterState chara = this.areaDisplay.Player;
			RectangleF topRect = new RectangleF(enemy.X, enemy.Y, 40, 10);
			RectangleF bodyRect = new RectangleF(enemy.X, enemy.Y, 40, 30);
			this.CharaGravity(enemy);
			this.CharaAndWallHitTest(enemy);
			//移動
			CharaMove(enemy, 0.5f, 0, 1);
			if (MoveCheck(true, enemy))
			{
				if (enemy.Direction == SpriteDirection.Left)
				{
					enemy.Direction = SpriteDirection.Right;
				}
				else if (enemy.Direction == SpriteDirection.Right)
				{
					enemy.Direction = SpriteDirection.Left;
				}
			}
			// A falling player who touches the top rectangle lands 20 px above the golem's origin
			// and is carried 0.5 px per frame, the way lifts carry it.
			if (chara.JumpPower < 0f && topRect.Intersects(chara.BodyRect))
			{
				chara.IsJump = false;
				chara.Y = enemy.Y - 20;
				if (enemy.Direction == SpriteDirection.Left)
				{
					chara.X -= 0.5f;
				}
				else if (enemy.Direction == SpriteDirection.Right)
				{
					chara.X += 0.5f;
				}
			}
			// A player who is not stunned and touches the body rectangle loses the golem's power
			// in HP and is stunned for 100 frames.
			if (bodyRect.Intersects(chara.BodyRect))
			{
				if (!chara.IsStop)
				{
					chara.NowHp -= enemy.Power;
					chara.StopTime = 100;
				}
			}
		}
		#endregion
		#endregion
		#region ボス
		#region スライム
		/// <summary>
		/// Pattern 0 means falling and waiting, and 1 means climbing. After landing it waits in
		/// frame 1 until ShotDelay passes 30, then climbs 3 px per frame; once its Y passes -80 it
		/// jumps sideways to 20 px left of the player and starts falling again.
		/// </summary>
		private void BossSlimeAction(CharacterState enemy)
		{
			//衝突判定
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			//プレイヤー方向
			AutoDirChange(enemy);
			//種類別
			if (enemy.Pattern == 0)
			{
				// Landing is detected when gravity plus the wall test leave Y unchanged.
				float befY = enemy.Y;
				CharaGravity(enemy);
				CharaAndWallHitTest(enemy);
				//落ちていたら待機
				if (enemy.Y == befY)
				{
					enemy.BodySprites[0].ShowNumber = 1;
					enemy.ShotDelay++;
					//一定時間たったら上る
					if (enemy.ShotDelay > 30)
					{
						enemy.Pattern = 1;
						enemy.ShotDelay = 0;
					}
				}
				else enemy.BodySprites[0].ShowNumber = 0;
			}
			else
			{
				enemy.BodySprites[0].ShowNumber = 2;
				//徐々に上る
				enemy.Y -= 3;
				//画面外まで上ったらプレイヤーの近くまで移動する
				if (enemy.Y < -80)
				{
					enemy.X = this.areaDisplay.Player.X - 20;
					//下る
					enemy.Pattern = 0;
				}
			}
		}
		#endregion
		#region ゾンビー
		/// <summary>
		/// On the ground it walks toward the player at 0.5 px per frame and jumps with power 80
		/// every 100 grounded frames, which lifts it about 154 px (see CharaGravity). In the air it
		/// keeps moving 1 px per frame in its last facing direction, and it only turns again after
		/// landing.
		/// </summary>
		private void BossZombieAction(CharacterState enemy)
		{
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			CharaGravity(enemy);
			CharaAndWallHitTest(enemy);
			//地面にいるときはとりあえずあるく
			if (!enemy.IsJump)
			{
				//移動
				CharaMove(enemy, 0.5f, 0, 1);
				AutoDirChange(enemy);
				enemy.ShotDelay++;
				if (enemy.ShotDelay == 100)
				{
					CharaJump(enemy, 80);
					enemy.BodySprites[0].ShowNumber = 1;
					enemy.ShotDelay = 0;
				}
			}
			//空中だったら画面端まで
			else CharaMove(enemy, 1f, 1, 1);
		}
		#endregion
		#region ドラゴン
		/// <summary>
		/// Floats without gravity, bobbing 0.8 px per frame: up for counts 1 to 29, down for 30 to
		/// 59, with a reset at 60. ShotDelay runs a 100-count cycle that toggles frames 0 and 1
		/// every 10 counts and fires one fireball at 90, placed 24 px below its origin and either
		/// 20 px to the left or 60 px to the right.
		/// </summary>
		private void BossDragonAction(CharacterState enemy)
		{
			CharaAndWallHitTest(enemy);
			AutoDirChange(enemy);
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);

			//高さ浮き沈み行動
			enemy.Pattern++;
			if (enemy.Pattern < 30)
			{
				enemy.Y -= 0.8f;
			}
			else if (enemy.Pattern < 60)
			{
				enemy.Y += 0.8f;
			}
			else
			{
				enemy.Pattern = 0;
			}

			//5連炎弾
			enemy.ShotDelay++;
			if (enemy.ShotDelay == 10)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.ShotDelay == 20)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.ShotDelay == 30)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.ShotDelay == 40)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.ShotDelay == 50) 
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.ShotDelay == 60)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.ShotDelay == 70)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.ShotDelay == 80)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.ShotDelay == 90)
			{
				ShotState shot = new ShotState(BitmapResource.EnemyShot.GetNumber(1), enemy.Power);
				shot.Direction = enemy.Direction;
				shot.X = enemy.X;
				shot.Y = enemy.Y + 24;
				switch (shot.Direction)
				{
					case SpriteDirection.Left:
						shot.X -= 20;
						break;
					case SpriteDirection.Right:
						shot.X += 60;
						break;
				}
				enemy.BodySprites[0].ShowNumber = 2;
				this.areaDisplay.EnemyShot.Add(shot);
			}
			else if (enemy.ShotDelay == 100)
			{
				enemy.ShotDelay = 0;
			}
		}
		#endregion
		#region バンシー
		/// <summary>
		/// StopTime serves as its phase counter. Up to 50 it is hidden and pinned 20 px left of and
		/// 40 px above the player; from 51 it shows frame 0 where it stands; after 80 it chases at
		/// 2 px per frame with contact damage. A player hit resets StopTime to 0 in
		/// PlayerShotAndEnemyHitTest, which restarts the hide phase.
		/// </summary>
		private void BossBansheeAction(CharacterState enemy)
		{
			//プレイヤーの向きへ
			AutoDirChange(enemy);
			if (enemy.StopTime > 80)
			{
				CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
				this.CharaGravity(enemy);
				this.CharaAndWallHitTest(enemy);
				//移動
				CharaMove(enemy, 2f, 1, 2);
			}
			else
			{
				enemy.StopTime++;
				if (enemy.StopTime > 50)
				{
					enemy.BodySprites[0].ShowNumber = 0;
				}
				else
				{
					enemy.X = this.areaDisplay.Player.X - 20;
					enemy.Y = this.areaDisplay.Player.Y - 40;
					enemy.BodySprites[0].ShowNumber = -1;
				}
			}
		}
		#endregion
		#region デーモン
		/// <summary>
		/// Runs two independent timers. Every 80 counts of Pattern it drops a falling shot from Y
		/// 0, straight above the player. Every 240 counts of ShotDelay it fires two fireballs, at
		/// 120 and at 240, from 40 and 60 px below its origin, toggling frames 0 and 1 in between.
		/// </summary>
		private void BossDemonAction(CharacterState enemy)
		{
			CharaAndTargetHitTest(enemy, this.areaDisplay.Player);
			CharaGravity(enemy);
			CharaAndWallHitTest(enemy);
			AutoDirChange(enemy);
			enemy.ShotDelay++;
			enemy.Pattern++;
			//空中から炎の結晶みたいなもの
			ShotState shot;
			if (enemy.Pattern == 80)
			{
				shot = new ShotState(BitmapResource.EnemyShot.GetNumber(4), enemy.Power);
				shot.Direction = enemy.Direction;
				shot.X = this.areaDisplay.Player.X;
				shot.Y = 0;
				this.areaDisplay.EnemyShot.Add(shot);
				enemy.Pattern = 0;
			}
			//炎の弾
			if (enemy.ShotDelay == 40)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.ShotDelay == 80)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.ShotDelay == 120)
			{
				shot = new ShotState(BitmapResource.EnemyShot.GetNumber(1), enemy.Power);
				shot.Direction = enemy.Direction;
				shot.X = enemy.X;
				shot.Y = enemy.Y + 40;
				switch (shot.Direction)
				{
					case SpriteDirection.Left:
						shot.X -= 20;
						break;
					case SpriteDirection.Right:
						shot.X += 60;
						break;
				}
				enemy.BodySprites[0].ShowNumber = 2;
				this.areaDisplay.EnemyShot.Add(shot);
			}
			else if (enemy.ShotDelay == 160)
			{
				enemy.BodySprites[0].ShowNumber = 0;
			}
			else if (enemy.ShotDelay == 200)
			{
				enemy.BodySprites[0].ShowNumber = 1;
			}
			else if (enemy.ShotDelay == 240)
			{
				shot = new ShotState(BitmapResource.EnemyShot.GetNumber(1), enemy.Power);
				shot.Direction = enemy.Direction;
				shot.X = enemy.X;
				shot.Y = enemy.Y + 60;
				switch (shot.Direction)
				{
					case SpriteDirection.Left:
						shot.X -= 20;
						break;
					case SpriteDirection.Right:
						shot.X += 60;
						break;
				}
				enemy.BodySprites[0].ShowNumber = 2;
				this.areaDisplay.EnemyShot.Add(shot);
				enemy.ShotDelay = 0;
			}
		}
		#endregion
		#endregion
		#endregion
		#region プレイヤーの更新処理
		/// <summary>
		/// Runs every frame whether the player is alive or dead: the shot cooldown counts down,
		/// gravity and walls apply, and the camera follows. CancelKeyPress fires only when
		/// ShotDelay reads 0.
		/// </summary>
		private void PlayerAction()
		{
			this.areaDisplay.Player.ShotDelay--;
			this.CharaGravity(this.areaDisplay.Player);
			this.CharaAndWallHitTest(this.areaDisplay.Player);
			MapScroll(this.areaDisplay.Player);
			//HP活性のままでいる
			if (this.areaDisplay.Player.NowHp > 0)
			{
				//穴に落ちたらやり直し
				CharaHoleIn(this.areaDisplay.Player, (chara) =>
				{
					// Falling out of the bottom costs one HP and restarts by replacing the scene.
					// NowAreaNumber is unchanged, so the same area is loaded again.
					chara.NowHp--;
					//ゲームシーンのリセットをかける
					Display.Scene = new StageScene();
				});

				// When the player is not stunned, Pattern counts down the 25-frame shooting pose
				// set by CancelKeyPress. CharaMove also uses Pattern as its walk timer. When the
				// count runs out, the shooting frame 3 reverts to frame 0.
				if (!this.areaDisplay.Player.IsStop)
				{
					//硬直解除
					this.areaDisplay.Player.Pattern--;
					if (this.areaDisplay.Player.Pattern < 0)
					{
						this.areaDisplay.Player.Pattern = 0;
						if (this.areaDisplay.Player.BodySprites[0].ShowNumber == 3)
						{
							this.areaDisplay.Player.BodySprites[0].ShowNumber = 0;
						}
					}
				}
				else
				{
					//吹っ飛ぶ方向
					this.areaDisplay.Player.StopTime--;
					// When stunned, StopTime counts down, and while it is above 60 (the first 40
					// frames of a 100-frame stun) the player is knocked back 1 px per frame
					// against its facing.
					if (this.areaDisplay.Player.StopTime > 60)
					{
						switch (areaDisplay.Player.Direction)
						{
							case SpriteDirection.Left:
								this.areaDisplay.Player.X += 1;
								break;
							case SpriteDirection.Right:
								this.areaDisplay.Player.X -= 1;
								break;
						}
					}
					//硬直解除
					if (this.areaDisplay.Player.IsStop)
					{
						// Frame 4 is shown for the rest of the stun.
						this.areaDisplay.Player.BodySprites[0].ShowNumber = 4;
					}
					else
					{
						//硬直が解けた時に重なっている敵にダメージ
						for (int i = 0; i < this.areaDisplay.Enemies.Count; i++)
						{
							// On the frame the stun ends, every enemy whose weak point overlaps
							// the player loses 1 HP, whether or not it is already dead.
							if (this.areaDisplay.Enemies[i].WeakRect.Intersects(this.areaDisplay.Player.BodyRect))
							{
								this.areaDisplay.Enemies[i].NowHp--;
							}
						}

						this.areaDisplay.Player.BodySprites[0].ShowNumber = 0;
					}
				}
			}
			//やられてたら、やられてることを知らせる
			else
			{
				// At 0 HP or below the player shows frame 4 and GameOver runs. GameOver acts only
				// once: it switches the music, writes the game-over title and sets the end flag.
				this.areaDisplay.Player.BodySprites[0].ShowNumber = 4;
				//ゲームオーバー演出を行う
				GameOver();
			}
		}
		#endregion
		#endregion

		#region キーボード関係
		#region 矢印キー
		/// <summary>
		/// Ignored once the area has ended and while the player is dead or stunned. Left and Right
		/// turn the player and walk it 3 px using frames 0 and 1, and the wall test in the next
		/// PlayerAction corrects any overlap. Up checks goals first, then doors.
		/// </summary>
		public override void MoveKeyPress(MoveKey key)
		{
			base.MoveKeyPress(key);

			//キャラの取り出し
			CharacterState chara = this.areaDisplay.Player;
			//エリア終了にあたり移動処理をキャンセルする
			if (!isAreaEnd)
			{
				//生きていたら移動、Deadフラグの有無チェック
				if (!chara.IsDead && !chara.IsStop)
				{
					switch (key)
					{
						//左右
						case MoveKey.Left:
							chara.Direction = SpriteDirection.Left;
							CharaMove(chara, 3, 0, 1);
							break;
						case MoveKey.Right:
							chara.Direction = SpriteDirection.Right;
							CharaMove(chara, 3, 0, 1);
							break;
						//上を押すとエリアの出入り口があるかチェック
						case MoveKey.Up:
							//ゴールチェック
							foreach (AreaInfo.GoalObject goal in this.areaData.Goal)
							{
								// Touching a goal runs StageClear: it plays the clear music, sets
								// and saves the stage's clear flag unless this is the custom
								// stage, changes the title and sets the end flag.
								if (CharaAndGoalHitTest(chara, goal))
								{
									//ステージクリア演出に
									StageClear();
									break;
								}
							}
							//扉チェック
							foreach (AreaInfo.DoorObject door in this.areaData.Door)
							{
								//出入り口だったらエリアを移動
								if (CharaAndDoorHitTest(chara, door))
								{
									// Entering a door stores its target area number and replaces
									// the scene with a new StageScene, whose Init loads that area.
									DoorIn(door.NextArea);
									break;
								}
							}
							break;
					}
				}
			}
		}
		#endregion
		#region Zキー
		/// <summary>
		/// Jumps with power 50 and shows frame 2; resetting Pattern cancels the shooting pose. Once
		/// the area has ended, this key goes to stage select instead.
		/// </summary>
		public override void OkayKeyPress()
		{
			base.OkayKeyPress();
			if (!isAreaEnd)
			{
				//生きていて、止まってもないなら
				if (!this.areaDisplay.Player.IsDead && !areaDisplay.Player.IsStop)
				{
					this.areaDisplay.Player.Pattern = 0;
					//自分の描画変更
					this.areaDisplay.Player.BodySprites[0].ShowNumber = 2;
					//ジャンプする
					CharaJump(this.areaDisplay.Player, 50);
				}
			}
			else
			{
				Display.Scene = new StageSelectScene();
			}
		}
		#endregion
		#region Xキー
		/// <summary>
		/// Fires only when the cooldown is exactly 0. Weapon 3 fires two shots, weapon 4 fires
		/// three and every other weapon one; each shot uses the player-shot bitmap for the weapon
		/// number and the player's power, and is placed by that weapon's position helper.
		/// </summary>
		public override void CancelKeyPress()
		{
			base.CancelKeyPress();
			//キャラの取り出し
			CharacterState chara = this.areaDisplay.Player;
			//エリア終了にあたり処理をキャンセルする
			if (!isAreaEnd)
			{
				//生きていて、動いていないかつ
				//射撃可能な時だったら
				if (!chara.IsDead && !chara.IsStop && chara.ShotDelay == 0)
				{
					int shotCount = 1;
					if (chara.NowWeaponNum == 3) shotCount = 2;
					else if (chara.NowWeaponNum == 4) shotCount = 3;

					// The loop index is passed to the double and triple helpers so each shot knows
					// its slot.
					for (int i = 0; i < shotCount; i++)
					{
						ShotState shot = new ShotState(BitmapResource.PlayerShot.GetNumber(chara.NowWeaponNum), chara.Power);
						shot.Direction = chara.Direction;
						shot.X = chara.X;
						shot.Y = chara.Y;
						//クロス
						if (chara.NowWeaponNum == 2) ChangePlayerCrossPosition(shot);
						//二連
						else if (chara.NowWeaponNum == 3) ChangePlayerDoubleShotPosition(i, shot);
						//三連
						else if (chara.NowWeaponNum == 4) ChangePlayerTripleShotPosition(i, shot);
						//単発
						else ChangePlayerShotPosition(shot);
						// After firing, the player shows frame 3 for 25 frames. The next shot
						// waits 20 frames with weapon 1, 80 with weapon 4 and 50 otherwise, so
						// with the boomerang's 200-frame life about ten weapon-1 shots can be in
						// flight at once.
						this.areaDisplay.PlayerShot.Add(shot);

					}
					//描画設定
					chara.BodySprites[0].ShowNumber = 3;
					//硬直入れる
					chara.Pattern = 25;
					//射撃スピード
					if (chara.NowWeaponNum == 1)
						chara.ShotDelay = 20;
					else if (chara.NowWeaponNum == 4) chara.ShotDelay = 80;
					else chara.ShotDelay = 50;
				}
			}
			else
			{
				// After the area ends, this key also goes to stage select.
				Display.Scene = new StageSelectScene();
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Trap kinds with no case here, breaking blocks among them, have no per-frame behaviour
		/// and only act as solids and targets. Any trap more than 30 px outside the area is
		/// removed.
		/// </summary>
		private void TrapAction()
		{
			for (int i = 0; i < this.areaDisplay.Traps.Length; i++)
			{
				TrapState trap = this.areaDisplay.Traps[i];
				//罠が合ったら
				if (trap == null)
				{
					continue;
				}
				//罠の行動
				switch (trap.Id)
				{
					case TrapData.MoveLift: Trap1Action(trap); break;
					case TrapData.DownLift: Trap2Action(i, trap); break;
					case TrapData.MoveStar: Trap3Action(trap); break;
					case TrapData.DownStar: Trap4Action(trap); break;
					case TrapData.LightSwitch: Trap5Action(trap); break;
					case TrapData.Needle: Trap6Action(trap); break;
					case TrapData.Burner: Trap7Action(trap); break;
					case TrapData.DropHammer: Trap8Action(trap); break;
				}
				//画面外消滅用
				if (trap.X > this.areaData.AreaWidth + 30) this.areaDisplay.Traps[i] = null;
				else if (trap.X < -30) this.areaDisplay.Traps[i] = null;
				// The vertical check runs even when the horizontal one has already cleared the
				// slot; since it uses the local reference, it only writes null again.
				if (trap.Y > this.areaData.AreaHeight + 30) this.areaDisplay.Traps[i] = null;
				else if (trap.Y < -30) this.areaDisplay.Traps[i] = null;
			}
		}
		#region 罠の行動
		/// <summary>
		/// 動く罠
		/// </summary>
		/// <param name="trap"></param>
		private void Trap1Action(TrapState trap)
		{
			// Moving lift: it reverses when MoveCheck reports a wall, area edge or solid trap,
			// moves 0.8 px per frame, and carries a falling player who lands on it, as the moving
			// star does.
			CharacterState player = this.areaDisplay.Player;
			//折り返しチェック
			if (MoveCheck(trap))
			{
				switch (trap.Direction)
				{
					case SpriteDirection.Left:
						trap.Direction = SpriteDirection.Right;
						break;
					case SpriteDirection.Right:
						trap.Direction = SpriteDirection.Left;
						break;
				}
			}
			switch (trap.Direction)
			{
				case SpriteDirection.Left:
					trap.X -= 0.8f;
					break;
				case SpriteDirection.Right:
					trap.X += 0.8f;
					break;
			}
			if (player.JumpPower < 0f && trap.Rect.Intersects(player.BodyRect))
			{
				player.IsJump = false;
				player.Y = trap.Rect.Y - 20;
				if (trap.Direction == SpriteDirection.Left)
				{
					player.X -= 0.8f;
				}
				else if (trap.Direction == SpriteDirection.Right)
				{
					player.X += 0.8f;
				}
			}
		}
		/// <summary>
		/// とんかち
		/// </summary>
		/// <param name="trap"></param>
		private void Trap2Action(int num, TrapState trap)
		{
			// Falling lift: with Pattern 0 it waits for a falling player to land on it, then with
			// Pattern 1 it sinks 0.8 px per frame with the player riding it. It is removed through
			// its array index once it touches a wall, so num has to be its slot in Traps.
			CharacterState player = this.areaDisplay.Player;
			if (trap.Pattern == 0)
			{
				if (player.JumpPower < 0f && trap.Rect.Intersects(player.BodyRect))
				{
					player.IsJump = false;
					player.Y = trap.Rect.Y - 20;
					trap.Pattern = 1;
				}
			}
			else if (trap.Pattern == 1)
			{
				trap.Y += 0.8f;
				if (player.JumpPower < 0f && trap.Rect.Intersects(player.BodyRect))
				{
					player.IsJump = false;
					player.Y = trap.Rect.Y - 20;
				}
				for (int i = 0; i < this.areaDisplay.Walls.Length; i++)
				{
					if (trap.Rect.Intersects(this.areaDisplay.Walls[i]))
					{
						this.areaDisplay.Traps[num] = null;
						break;
					}
				}
			}

		}
		/// <summary>
		/// 弾発射
		/// </summary>
		/// <param name="trap"></param>
		private void Trap3Action(TrapState trap)
		{
			//プレイヤー去ったら判定
			trap.Sprite.ShowNumber = -1;
			// Spawner: its own sprite is hidden every frame, and every 170 frames it adds a
			// power-0 moving-star platform to the enemy shot list at its position, heading in its
			// direction.
			trap.Pattern++;
			if (trap.Pattern == 170)
			{
				ShotState shot = new ShotState(BitmapResource.Trap.GetNumber(TrapData.MoveStar), 0);
				shot.Direction = trap.Direction;
				shot.X = trap.X;
				shot.Y = trap.Y;
				this.areaDisplay.EnemyShot.Add(shot);
				trap.Pattern = 0;
			}
		}
		/// <summary>
		/// 棘
		/// </summary>
		/// <param name="trap"></param>
		private void Trap4Action(TrapState trap)
		{
			// Falling star: it lands and sinks like the falling lift but has no wall check, so it
			// keeps sinking until TrapAction removes it 30 px below the area.
			CharacterState player = this.areaDisplay.Player;
			if (trap.Pattern == 0)
			{
				if (player.JumpPower < 0f && trap.Rect.Intersects(player.BodyRect))
				{
					player.IsJump = false;
					player.Y = trap.Rect.Y - 20;
					trap.Pattern = 1;
				}
			}
			else if (trap.Pattern == 1)
			{
				trap.Y += 0.8f;
				if (player.JumpPower < 0f && trap.Rect.Intersects(player.BodyRect))
				{
					player.IsJump = false;
					player.Y = trap.Rect.Y - 20;
				}
			}
		}
		/// <summary>
		/// ランプ
		/// </summary>
		/// <param name="trap"></param>
		private void Trap5Action(TrapState trap)
		{
			//電気ついてなかったら
			if (this.areaDisplay.LightTime == 0) trap.Sprite.ShowNumber = 1;
			
			//プレイヤーの接触
			if (trap.Rect.Intersects(this.areaDisplay.Player.BodyRect))
			{
				// Contact with the player or with any player shot relights the area for 100 frames
				// and shows frame 0. The lamp switches to frame 1 only on an update where
				// LightTime equals exactly 0.
				trap.Sprite.ShowNumber = 0;
				this.areaDisplay.LightTime = 100;
			}
			//弾データ
			else foreach (ShotState shot in this.areaDisplay.PlayerShot)
				{
					if (shot.Rect.Intersects(trap.Rect))
					{
						trap.Sprite.ShowNumber = 0;
						this.areaDisplay.LightTime = 100;
						break;
					}
				}
		}
		/// <summary>
		/// 爆弾棒
		/// </summary>
		/// <param name="trap"></param>
		private void Trap6Action(TrapState trap)
		{
			//敵表示あたりと同じ
			TrapAndTargetHitTest(trap, this.areaDisplay.Player);
		}
		/// <summary>
		/// 3発弾トラップ
		/// </summary>
		/// <param name="trap"></param>
		private void Trap7Action(TrapState trap)
		{
			// Burner: Pattern increments before the checks, so the count-0 frame occurs only after
			// the reset to -1 at 210, giving a 211-frame cycle. Frames 0, 1, 2 and 3 appear at
			// counts 0, 50, 100 and 150, and a power-1 fireball is placed one sprite width ahead
			// at 180.
			trap.Pattern++;
			if (trap.Pattern == 0)
			{
				trap.Sprite.ShowNumber = 0;
			}
			else if (trap.Pattern == 50)
			{
				trap.Sprite.ShowNumber = 1;
			}
			else if (trap.Pattern == 100)
			{
				trap.Sprite.ShowNumber = 2;
			}
			else if (trap.Pattern == 150)
			{
				trap.Sprite.ShowNumber = 3;
			}
			else if (trap.Pattern == 180)
			{
				ShotState shot = new ShotState(BitmapResource.EnemyShot.GetNumber(1), 1);
				shot.Direction = trap.Direction;
				shot.X = trap.X;
				shot.Y = trap.Y;
				switch (shot.Direction)
				{
					case SpriteDirection.Left:
						shot.X -= trap.Sprite.Width;
						break;
					case SpriteDirection.Right:
						shot.X += trap.Sprite.Width;
						break;
				}
				this.areaDisplay.EnemyShot.Add(shot);
			}
			else if (trap.Pattern == 210) trap.Pattern = -1;
		}
		/// <summary>
		/// つらら
		/// </summary>
		/// <param name="trap"></param>
		private void Trap8Action(TrapState trap)
		{
			// Dropping hammer. With Pattern 0 it watches a column from the trap down to the bottom
			// of the area and drops when the player enters it. With Pattern 1 it falls 5 px per
			// frame until it overlaps a wall, then steps back 5 px. From Pattern 2 it waits until
			// the count passes 32, about 31 frames, then rises 1 px per frame until it meets a
			// wall and resets to 0; it hurts the player on contact in every phase.
			CharacterState player = this.areaDisplay.Player;
			if (trap.Pattern == 0)
			{
				//罠に当たり判定があるかチェック
				RectangleF boolFloorRect = trap.Rect;
				//地面の長さ
				boolFloorRect.Bottom = this.areaData.AreaHeight;
				//当たっていたら次のパターン
				if (player.BodyRect.Intersects(boolFloorRect)) trap.Pattern = 1;
			}
			else if (trap.Pattern == 1)
			{
				trap.Y += 5;
				//地形とぶつかった場合は
				foreach (RectangleF wallRect in this.areaDisplay.Walls)
				{
					if (wallRect.Intersects(trap.Rect))
					{
						trap.Y -= 5;
						trap.Pattern = 2;
						break;
					}
				}
			}
			else if (trap.Pattern >= 2)
			{
				trap.Pattern++;
				if (trap.Pattern > 32)
				{
					trap.Y -= 1;
					//地形とぶつかった場合は
					foreach (RectangleF wallRect in this.areaDisplay.Walls)
					{
						if (wallRect.Intersects(trap.Rect))
						{
							trap.Y += 1;
							trap.Pattern = 0;
							break;
						}
					}
				}
			}
			TrapAndTargetHitTest(trap, player);
		}
		#endregion
		#endregion
		//移動可能かどうかを返す（罠移動用
		private bool MoveCheck(TrapState trap)
		{
			//地形チェック
			foreach (AreaInfo.WallObject wall in this.areaData.Wall)
			{
				// Trap version; true means blocked. It tests the area walls and the solid traps
				// (breaking blocks and burners) with CharaNoMoveWallCheck's side-contact rule,
				// which also reports the area edges as blocked.
				RectangleF wallRect = new RectangleF(wall.X, wall.Y, wall.Width, wall.Height);
				//移動不可ならtrue
				if (CharaNoMoveWallCheck(trap.Rect, wallRect)) return true;
			}
			//罠のブロックだったら
			foreach (TrapState blocks in this.areaDisplay.Traps)
			{
				if (blocks == null) continue;
				if (blocks.Id == TrapData.BreakingBlock || blocks.Id == TrapData.Burner)
				{
					RectangleF blockRect = blocks.Rect;
					if (CharaNoMoveWallCheck(trap.Rect, blockRect)) return true;
				}
			}
			//行ける
			return false;
		}
		//移動可能かどうか（敵移動用
		private bool MoveCheck(bool floorCheck, CharacterState chara)
		{
			//地形が発見したか
			int hitCount = 0;
			//ジャンプ中じゃない条件
			if (!chara.IsJump)
			{
				//地形チェック
				foreach (AreaInfo.WallObject wall in this.areaData.Wall)
				{
					// Character version. It only runs on the ground, so an airborne character does
					// not turn. Besides side contact it counts surfaces under a probe 20 px ahead
					// and 20 px down; when floorCheck is set and no surface is found the character
					// is at a ledge, and true is returned.
					RectangleF wallRect = new RectangleF(wall.X, wall.Y, wall.Width, wall.Height);
					//移動不可ならtrue
					if (CharaNoMoveWallCheck(chara, wallRect)) return true;
					//落下不可チェック
					if (CharaNoMoveFloorCheck(chara, wallRect)) hitCount++;
				}
				//罠のブロックだったら
				foreach (TrapState blocks in this.areaDisplay.Traps)
				{
					if (blocks == null) continue;
					if (blocks.Id == TrapData.BreakingBlock || blocks.Id == TrapData.Burner)
					{
						RectangleF blockRect = blocks.Rect;
						if (CharaNoMoveWallCheck(chara, blockRect)) return true;
						//落下不可チェック
						if (CharaNoMoveFloorCheck(chara, blockRect)) hitCount++;
					}
				}
				//地面にあたったかチェック
				if (floorCheck && hitCount == 0) return true;
			}
			//行ける
			return false;
		}
		/// <summary>
		/// 標準的なキャラの移動
		/// </summary>
		/// <param name="chara">移動対象となった人</param>
		/// <param name="moveSpeed">移動スピード</param>
		/// <param name="spriteNum0">歩くアニメーション時にのみ適応される見た目番号</param>
		/// <param name="spriteNum1">歩くアニメーション時にのみ適応される見た目番号</param>
		private void CharaMove(CharacterState chara, float moveSpeed, int spriteNum0, int spriteNum1)

		{
			//速度設定
			switch (chara.Direction)
			{
				// Moves the character only horizontally and does no collision. Callers run the
				// wall test themselves, mostly before calling this, so any overlap is corrected on
				// the next frame.
				case SpriteDirection.Left:
					chara.X -= moveSpeed;
					break;
				case SpriteDirection.Right:
					chara.X += moveSpeed;
					break;
			}
			//ジャンプしていないときは歩くアニメーション
			if (!chara.IsJump)
				if (chara.Pattern == 0)
				{
					// On the ground Pattern is the walk timer: at 0 it reloads to 5 and toggles
					// the frame, and otherwise it counts down, so the frame changes every sixth
					// call. A frame that matches neither argument becomes spriteNum0.
					chara.Pattern = 5;
					if (chara.BodySprites[0].ShowNumber == spriteNum0)
					{
						chara.BodySprites[0].ShowNumber = spriteNum1;
					}
					else
					{
						chara.BodySprites[0].ShowNumber = spriteNum0;
					}
				}
				else chara.Pattern--;
		}
		#region 罠のみの衝突判定
		private void TrapAndTargetHitTest(TrapState trap, CharacterState target)
		{
			// Trap damage ignores the trap's power: the target loses one HP and is stunned for 100
			// frames, and nothing happens while it is already stunned. The trap rectangle is a
			// copy with its edges pulled inward.
			RectangleF trapRect = trap.Rect;
			trapRect.Left += 2;
			trapRect.Right -= 2;
			trapRect.Top += 2;
			trapRect.Bottom -= 2;
			//硬直中
			if (!target.IsStop)
			{
				bool hitCheck = false;
				if (trapRect.Intersects(target.BodyRect))
				{
					hitCheck = true;
				}

				//当たっていたらダメージ
				if (hitCheck)
				{
					target.StopTime = 100;
					target.NowHp -= 1;
				}
			}
		}
		#endregion
		#region 当たり判定
		/// <summary>
		/// 衝突判定を行う
		/// </summary>
		/// <param name="chara">キャラ</param>
		/// <param name="target">攻撃受け側</param>
		private void CharaAndTargetHitTest(CharacterState chara, CharacterState target)
		{
			//通常接触判定
			RectangleF charaRect = chara.BodyRect;
			// Contact hits use the attacker's body, plus its weapon rectangle when HasWeapon is
			// set, each with its edges pulled inward. Either overlap counts as a single hit of
			// chara.Power with a 100-frame stun, and a stunned target takes nothing.
			charaRect.Left += 2;
			charaRect.Right -= 2;
			charaRect.Top += 2;
			charaRect.Bottom -= 2;

			//硬直中は乱暴しない
			if (!target.IsStop)
			{
				bool hitCheck = false;
				//本体当たり判定
				if (charaRect.Intersects(target.BodyRect))
				{
					hitCheck = true;
				}
				//武器判定
				if (chara.HasWeapon)
				{
					RectangleF weaponRect = chara.WeaponRect;
					weaponRect.Left += 2;
					weaponRect.Right -= 2;
					weaponRect.Top += 2;
					weaponRect.Bottom -= 2;
					if (weaponRect.Intersects(target.BodyRect))
					{
						hitCheck = true;
					}
				}
				//当たっていたらダメージ
				if (hitCheck)
				{
					target.StopTime = 100;
					target.NowHp -= chara.Power;
				}
			}
		}
		/// <summary>
		/// 移動不可能なマス目かどうかチェック（キャラ移動用
		/// </summary>
		/// <param name="chara">キャラ</param>
		/// <param name="wallRect">壁</param>
		/// <returns>trueで移動不可</returns>
		private bool CharaNoMoveWallCheck(CharacterState chara, RectangleF wallRect)
		{
			return CharaNoMoveWallCheck(chara.BodyRect, wallRect);
		}
		/// <summary>
		/// 移動不可能なマス目かどうかチェック
		/// </summary>
		/// <param name="rect">対象となるオブジェクト</param>
		/// <param name="wallRect">壁</param>
		/// <returns>trueで移動不可</returns>
		private bool CharaNoMoveWallCheck(RectangleF rect, RectangleF wallRect)
		{
			//x座標が0より小さくなったら
			if (rect.X < 0)
			{
				//折り返す
				return true;
			}
			//エリアの半分より大きくなったら
			else if (rect.X > this.areaData.AreaWidth - this.areaData.Width / 2)
			{
				// Leaving the area counts as blocked: X below 0, or X above AreaWidth minus half
				// of areaData.Width. With AreaWidth 1000 and Width 40 the limit is 980, the same
				// limit CharaAndWallHitTest clamps characters to.
				return true;
			}

			if (wallRect.Intersects(rect))
			{
				// Only side contact blocks: the rect's right edge must be less than 5 px past the
				// wall's left edge, or its left edge less than 5 px inside the wall's right edge.
				// With a wall starting at X 200, a right edge at 203 blocks and one at 210 does
				// not, so a broad floor under a character does not block it.
				if (rect.Right > wallRect.Left && rect.Right < wallRect.Left + 5)
				{
					return true;
				}
				else if (rect.Left < wallRect.Right && rect.Left > wallRect.Right - 5)
				{
					return true;
				}
			}

			//ない
			return false;
		}
		/// <summary>
		/// 移動不可能なマス目かどうかチェック（敵落下の場所チェック）
		/// </summary>
		/// <param name="chara">キャラ</param>
		/// <param name="wallRect">壁</param>
		/// <returns>trueで移動不可</returns>
		private bool CharaNoMoveFloorCheck(CharacterState chara, RectangleF wallRect)
		{
			//描画部分
			RectangleF charaRect = chara.BodyRect;

			switch (chara.Direction)
			{
				case SpriteDirection.Left:
					// The probe is the body shifted 20 px in the facing direction and 20 px down;
					// if it overlaps a surface, there is ground ahead.
					charaRect.X -= 20;
					break;
				case SpriteDirection.Right:
					charaRect.X += 20;
					break;
			}
			charaRect.Y += 20;

			return charaRect.Intersects(wallRect);
		}
		/// <summary>
		/// ドアとの接触チェック
		/// </summary>
		/// <param name="chara">キャラクター</param>
		/// <param name="door">ドア</param>
		/// <returns>trueで接触</returns>
		private bool CharaAndDoorHitTest(CharacterState chara, AreaInfo.DoorObject door)
		{
			//見た目
			BitmapResource br = BitmapResource.Array[BitmapResource.Door];
			//幅
			int width = br.ShowWidth;
			//高さ
			int height = br.ShowHeight;

			// The door's size comes from the door bitmap's display size. The goal uses its own
			// bitmap in the same way.
			RectangleF drawRect = new RectangleF(door.X, door.Y, width, height);
			// The door's rectangle is built at the door's position and tested against the player's
			// body.
			return drawRect.Intersects(this.areaDisplay.Player.BodyRect);
		}
		/// <summary>
		/// ゴールとの接触チェック
		/// </summary>
		/// <param name="chara">キャラクター</param>
		/// <param name="goal">ゴール</param>
		/// <returns>trueで接触</returns>
		private bool CharaAndGoalHitTest(CharacterState chara, AreaInfo.GoalObject goal)
		{
			//見た目
			BitmapResource br = BitmapResource.Array[BitmapResource.Goal];
			//幅
			int width = br.ShowWidth;
			//高さ
			int height = br.ShowHeight;

			// Same test, using the goal bitmap's size.
			RectangleF drawRect = new RectangleF(goal.X, goal.Y, width, height);
			return drawRect.Intersects(this.areaDisplay.Player.BodyRect);
		}
		#endregion
		#region キャラの移動
		/// <summary>
		/// ジャンプを行う
		/// </summary>
		/// <param name="chara">キャラ</param>
		/// <param name="jumpPower">処理</param>
		private void CharaJump(CharacterState chara, int jumpPower)
		{
			//ジャンプ中じゃなかったら
			if (!chara.IsJump)
			{
				//ジャンプ
				chara.JumpPower = jumpPower;
			}
		}
		/// <summary>
		/// 重力処理
		/// </summary>
		private void CharaGravity(CharacterState chara)
		{
			// Gravity runs every frame: JumpPower drops by 3, is floored at -40, and Y moves up by
			// 0.15 × JumpPower. A jump of power 50 rises through 47, 44, … 2, about 59 px in all,
			// then falls at up to 6 px per frame; power 80 rises about 154 px.
			chara.JumpPower -= 3;
			if (chara.JumpPower < -40) chara.JumpPower = -40;
			chara.Y -= 3 * chara.JumpPower * 0.05f;
			// Every call marks the character as airborne, and only the wall test's landing branch
			// clears the flag. Gravity therefore has to run before the wall test each frame for a
			// grounded character to read as grounded.
			chara.IsJump = true;
		}
		/// <summary>
		/// 壁との当たり判定
		/// </summary>
		/// <param name="chara"></param>
		private void CharaAndWallHitTest(CharacterState chara)
		{
			//マップからはみ出ないように
			if (chara.X < 0)
			{
				// Horizontal position is clamped to the same area limits that CharaNoMoveWallCheck
				// reports.
				chara.X = 0;
			}
			else if (chara.X > this.areaData.AreaWidth - this.areaData.Width / 2)
			{
				chara.X = this.areaData.AreaWidth - this.areaData.Width / 2;
			}
			//地形分チェック
			foreach (TrapState trap in areaDisplay.Traps)
			{
				if (trap == null)
				{
					continue;
				}
				if (trap.Id == TrapData.BreakingBlock || trap.Id == TrapData.Burner)
				{
					// Solid traps are resolved before the area walls, and the body rectangle is
					// read again for each solid so that earlier corrections carry over. Landing
					// takes priority, then a head bump, then a push out of the left or right side,
					// each only within 10 px of the edge. For a wall top at 300, a body bottom at
					// 305 lands with its top set to 300 minus its height, while a bottom at 312
					// goes on to the side checks.
					RectangleF charaRect = chara.BodyRect;
					RectangleF wallRect = trap.Rect;
					wallRect.X += 2;
					wallRect.Width -= 2;
					if (wallRect.Intersects(charaRect))
					{
						if (charaRect.Bottom > wallRect.Top && charaRect.Bottom < wallRect.Top + 10)
						{
							charaRect.Top = wallRect.Top - charaRect.Height;
							chara.IsJump = false;
						}
						else if (charaRect.Top < wallRect.Bottom && charaRect.Top > wallRect.Bottom - 10)
						{
							charaRect.Top = wallRect.Bottom;
							// Hitting a ceiling zeroes JumpPower, so the next gravity step starts
							// the fall.
							chara.JumpPower = 0;
						}
						else if (charaRect.Right > wallRect.Left && charaRect.Right < wallRect.Left + 10)
						{
							charaRect.Left = wallRect.Left - charaRect.Width;
						}
						else if (charaRect.Left < wallRect.Right && charaRect.Left > wallRect.Right - 10)
						{
							charaRect.Left = wallRect.Right;
						}
					}
					chara.X = charaRect.X;
					chara.Y = charaRect.Y;
				}
			}
			foreach (AreaInfo.WallObject wall in this.areaData.Wall)
			{
				RectangleF charaRect = chara.BodyRect;
				// Area walls follow the same rules. These walls come from areaData, whereas bombs
				// and the falling lift test areaDisplay.Walls.
				RectangleF wallRect = new RectangleF(wall.X, wall.Y, wall.Width, wall.Height);
				wallRect.X += 2;
				wallRect.Width -= 2;
				if (wallRect.Intersects(charaRect))
				{
					if (charaRect.Bottom > wallRect.Top &&
						charaRect.Bottom < wallRect.Top + 10)
					{
						charaRect.Top = wallRect.Top - charaRect.Height;
						chara.IsJump = false;
					}
					else if (charaRect.Top < wallRect.Bottom &&
						charaRect.Top > wallRect.Bottom - 10)
					{
						charaRect.Top = wallRect.Bottom;
						chara.JumpPower = 0;
					}
					else if (charaRect.Right > wallRect.Left &&
						charaRect.Right < wallRect.Left + 10)
					{
						charaRect.Left = wallRect.Left - charaRect.Width;
					}
					else if (charaRect.Left < wallRect.Right &&
						charaRect.Left > wallRect.Right - 10)
					{
						charaRect.Left = wallRect.Right;
					}
				}
				chara.X = charaRect.X;
				chara.Y = charaRect.Y;
			}
		}
		#endregion
		#region 配置物関係
		/// <summary>
		/// 穴に落っこちているかどうかチェック
		/// </summary>
		/// <param name="chara">チェック対象</param>
		private void CharaHoleIn(CharacterState chara, Action<CharacterState> func)
		{
			// A character is in a hole once its Y passes the area height; the callback decides
			// what follows, a restart for the player or deletion for an enemy.
			if (chara.Y > this.areaData.AreaHeight)
			{
				func.Invoke(chara);
			}
		}
		/// <summary>
		/// エリア入るときの処理
		/// </summary>
		/// <param name="next">次のエリア</param>
		private void DoorIn(int next)
		{
			//次のエリアのエリア番号をいれて
			StageClearFlag.NowAreaNumber = next;
			//シーンを描画再開してみる
			Display.Scene = new StageScene();
		}
		/// <summary>
		/// ステージクリア処理をする
		/// </summary>
		private void StageClear()
		{
			//エリアの終了というフラグがたっていないなら実行
			if (!isAreaEnd)
			{
				//演出用の音楽を鳴らす
				BGMPlayer.Instance.Start(BGMPlayer.StageClear);
				//ステージ番号がチュートリアルとか-1じゃなかったら
				if (StageClearFlag.NowStageNumber != StageClearFlag.CustomStageNumber)
				{
					//このステージのFlagをクリアに変更
					StageClearFlag.Instance[StageClearFlag.NowStageNumber] = true;
					//データを保存する
					StageClearFlag.Instance.Save();
				}
				//名前の変更
				title.SetText("ステージクリア", System.Drawing.Brushes.White);
				//終了フラグをたてる
				isAreaEnd = true;
			}
		}
		/// <summary>
		/// ゲームオーバー演出をする
		/// </summary>
		private void GameOver()
		{
			//エリアの終了というフラグがたっていないなら実行
			if (!isAreaEnd)
			{
				//演出用の音楽を鳴らす
				BGMPlayer.Instance.Start(BGMPlayer.GameOver);
				//名前の変更
				title.SetText("ゲームオーバー", System.Drawing.Brushes.White);
				//終了フラグをたてる
				isAreaEnd = true;
			}
		}
		#endregion
	}
}
