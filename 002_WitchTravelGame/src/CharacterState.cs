/*
 * Holds HP, position, facing, jump state, timers and sprites for the player and for enemies. The
 * player is one static instance with 10 HP, power 1 and ID -1. Enemies are built by ID from
 * EnemyData. Setting Point moves every body sprite, stacked 20 pixels apart vertically, plus the
 * weapon sprite. Direction is read from the first body sprite and written to all of them. WormMan
 * has four stacked segments with the second as its weak point; once dead, Draw lays them out
 * horizontally and BodyRect turns wide to match. HP is clamped to [0, MaxHp], and the timers are
 * clamped at zero.
 */
using SharpDX;

using WitchTravel.GUI;
using WitchTravel.Resource;

namespace WitchTravel.Game {
// キャラクターの状態
internal sealed class CharacterState {
	// 自機はID=-1
	internal static readonly CharacterState Player = CreatePlayerState();
	internal int Pattern;
	int shotDelay;
	/// <summary>
	/// Index into BodySprites of the segment used by WeakRect.
	/// </summary>
	int weakNum;
	int nowHp;
	internal readonly int MaxHp;
	internal readonly int Power;
	Vector2 point;
	int stopTime;
	Sprite weaponSprite;
	internal ShotState EquipShot;
	internal bool IsJump;
	internal float JumpPower;
	/// <summary>
	/// MaxHp must be assigned before NowHp, because the NowHp setter clamps against MaxHp.
	/// </summary>
	private CharacterState(int maxHp, int power)
	{
		this.MaxHp = maxHp;
		this.Power = power;
		this.NowHp = maxHp;
	}

	internal int ShotDelay {
		get {
			return this.shotDelay;
		}
		set {
			if(value < 0) value = 0;
			this.shotDelay = value;
		}
	}

	int id;
	internal int Id {
		get { return this.id; }

		private set { this.id = value; }
	}

	int nowWeaponNum;
	internal int NowWeaponNum {
		get { return this.nowWeaponNum; }

		set { this.nowWeaponNum = value; }
	}

	private static CharacterState CreatePlayerState()
	{
		CharacterState res = new CharacterState(10, 1);

		res.Id = -1;
		res.BodySprites = new Sprite[1];
		res.BodySprites[0] = new Sprite(BitmapResource.Array[BitmapResource.Player]);
		res.weakNum = 0;

		return res;
	}

	internal static CharacterState CreateEnemyState(int id)
	{
		EnemyData enemyResource = EnemyData.Array[id];
		CharacterState res = new CharacterState(enemyResource.Life, enemyResource.Power);

		res.Id = id;
		// WormMan gets four segments from the same bitmap. Segment 1 shows frame 1 and becomes the
		// weak point.
		if(id == EnemyData.WormMan) {
			res.BodySprites = new Sprite[4];
			for(int i = 0; i < res.BodySprites.Length; i++) {
				res.BodySprites[i] = new Sprite(BitmapResource.Array[BitmapResource.Enemy.GetNumber(id)]);
				if(i == 1) {
					res.BodySprites[i].ShowNumber = 1;
					res.weakNum = i;
				}
			}
		}else if(id == EnemyData.SpearMan || id == EnemyData.LadyKnight) {
			//骸骨と黒猫
			res.BodySprites = new Sprite[1];
			res.BodySprites[0] = new Sprite(BitmapResource.Array[BitmapResource.Enemy.GetNumber(id)]);
			// SpearMan and LadyKnight also carry a weapon sprite from the first enemy-shot bitmap,
			// which makes HasWeapon true.
			res.weaponSprite = new Sprite(BitmapResource.Array[BitmapResource.EnemyShot.GetNumber(0)]);
			res.weakNum = 0;
		} else {
			res.BodySprites = new Sprite[1];
			res.BodySprites[0] = new Sprite(BitmapResource.Array[BitmapResource.Enemy.GetNumber(id)]);
			res.weakNum = 0;
		}
		return res;
	}

	/// <summary>
	/// When checkHpReset is true, HP and the weapon index are restored as well. Position is never
	/// reset here. Direction goes through its setter, so the weapon turns too.
	/// </summary>
	internal void Reset(bool checkHpReset)
	{
		if(checkHpReset) {
			this.NowHp = this.MaxHp;
			this.NowWeaponNum = 0;
		}
		this.Pattern = 0;
		this.BodySprites[0].ShowNumber = 0;
		this.Direction = Sprite.SpriteDirection.Right;
		this.IsJump = false;
		this.JumpPower = 0F;
		this.StopTime = 0;
		this.ShotDelay = 0;
	}

	internal int NowHp {
		get {
			return this.nowHp;
		}
		set {
			// With MaxHp 10, setting 13 stores 10 and setting -2 stores 0, which makes IsDead
			// true.
			int maxHp = this.MaxHp;
			if(value < 0) value = 0;
			else if(value > maxHp) value = maxHp;
			this.nowHp = value;
		}
	}

	internal bool IsDead {
		get {
			return this.NowHp == 0;
		}
	}

	internal Vector2 Point {
		get {
			return this.point;
		}
		set {
			// Example: Point (100, 50) on a WormMan puts its segments at Y 50, 70, 90 and 110.
			for(int i = 0; i < this.BodySprites.Length; i++) {
				this.BodySprites[i].X = value.X;
				this.BodySprites[i].Y = value.Y + i * 20;
			}
			if(this.weaponSprite != null) {
				this.weaponSprite.X = value.X;
				this.weaponSprite.Y = value.Y;
			}
			this.point = value;
		}
	}

	internal float X {
		get {
			return this.point.X;
		}
		set {
			// Goes through Point so the sprites stay in sync with the position.
			this.Point = new Vector2(value, this.Point.Y);
		}
	}

	internal float Y {
		get {
			return this.point.Y;
		}
		set {
			this.Point = new Vector2(this.Point.X, value);
		}
	}

	internal RectangleF BodyRect {
		get {
			RectangleF res = new RectangleF();

			// Alive WormMan: one segment wide, four tall. Dead WormMan: four wide, one tall,
			// matching Draw's horizontal layout.
			if(this.Id == EnemyData.WormMan) {
				if(!IsDead) {
					res.X = this.BodySprites[0].X;
					res.Y = this.BodySprites[0].Y;
					res.Width = this.BodySprites[0].Width;
					res.Height = this.BodySprites[0].Height * this.BodySprites.Length;
				} else {
					res.X = this.BodySprites[0].X;
					res.Y = this.BodySprites[0].Y;
					res.Width = this.BodySprites[0].Width * this.BodySprites.Length;
					res.Height = this.BodySprites[0].Height;
				}
			} else {
				res.X = this.BodySprites[0].X;
				res.Y = this.BodySprites[0].Y;
				res.Width = this.BodySprites[0].Width;
				res.Height = this.BodySprites[0].Height;
			}
			return res;
		}
	}

	internal RectangleF WeaponRect {
		get {
			// Check HasWeapon first, because weaponSprite is null for characters without a weapon.
			return this.weaponSprite.Rect;
		}
	}

	internal RectangleF WeakRect {
		get {
			// Only the left and top edges move inward. A 20×20 sprite at (0, 0) becomes (2, 2, 18,
			// 18), and its right and bottom edges stay at 20.
			RectangleF res = this.BodySprites[weakNum].Rect;
			res.X += 2F;
			res.Y += 2F;
			res.Width -= 2F;
			res.Height -= 2F;
			return res;
		}
	}

	internal int StopTime {
		get {
			return this.stopTime;
		}
		set {
			if(value < 0) value = 0;
			this.stopTime = value;
		}
	}

	internal bool IsStop {
		get {
			return this.StopTime != 0;
		}
	}

	internal bool HasWeapon {
		get {
			return this.weaponSprite != null;
		}
	}

	internal Sprite[] BodySprites { get; private set; }

	internal Sprite.SpriteDirection Direction {
		get {
			return this.BodySprites[0].Direction;
		}
		set {
			if(this.weaponSprite != null) {
				this.weaponSprite.Direction = value;
			}
			foreach(Sprite sprite in this.BodySprites) {
				sprite.Direction = value;
			}
		}
	}

	internal void Draw(Display.DrawingContext dc)
	{
		if(!this.IsDead) {
			if(this.weaponSprite != null) {
				switch(this.Direction) {
				case Sprite.SpriteDirection.Left:
					// A left-facing weapon is drawn 20 pixels to the left of the body.
					this.weaponSprite.X = X - 20F;
					break;
				case Sprite.SpriteDirection.Right:
					this.weaponSprite.X = X;
					break;
				}
				dc.DrawSprite(this.weaponSprite);
			}
		}
		for(int i = 0; i < this.BodySprites.Length; i++) {
			if(Id != EnemyData.WormMan) {
				dc.DrawSprite(this.BodySprites[i]);
			} else {
				if(!this.IsDead) {
					dc.DrawSprite(this.BodySprites[i]);
				} else {
					//倒れたラミアの描画処理
					if(i == weakNum) this.BodySprites[i].ShowNumber = 3;
					else this.BodySprites[i].ShowNumber = 2;
					this.BodySprites[i].X = this.BodySprites[0].X + i * 20;
					this.BodySprites[i].Y = this.BodySprites[0].Y;
					dc.DrawSprite(this.BodySprites[i]);
				}
			}
		}
	}
}
}
